/*
 * When an object whose name contains "Ramen_Spoon" enters this trigger, it is sent
 * ImmediatelyReposit. DontRequireReceiver means there is no error if nothing handles the message.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class SpoonReposit : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name.Contains("Ramen_Spoon"))
        {
            other.gameObject.SendMessage("ImmediatelyReposit", SendMessageOptions.DontRequireReceiver);
        }
    }
    
}
