/*
 * Handles collisions by returning early for objects tagged Prop, with no other action.
 */
using UnityEngine;

public class ignorefruit : MonoBehaviour
{
    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Prop")
        {
            return;
        }
    }
}
