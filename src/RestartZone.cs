/*
 * Sends Restart to a blender cup that enters this trigger, but only during step 6.
 */
using UnityEngine;

public class RestartZone : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name.Contains("blender_cup") && GameMgr.GetInstance().nCurStepNo == 6)
        {
            other.gameObject.SendMessage("Restart", SendMessageOptions.DontRequireReceiver);
        }           
    }
}
