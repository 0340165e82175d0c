/*
 * Logs every object entering this trigger, and calls GameMgr.CheatThema when the entering object's
 * name contains "tomato_on_shelf".
 */
using UnityEngine;

public class Cheat : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("Other name : " + other.gameObject.name);
        if (other.gameObject.name.Contains("tomato_on_shelf"))
        {
            GameMgr.GetInstance().CheatThema();
        }
    }
}
