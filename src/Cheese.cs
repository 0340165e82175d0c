/*
 * When a collider whose name contains "cruet" hits this object, a copy of objSource is spawned
 * under the same parent, with this object's position and rotation.
 */
using UnityEngine;

public class Cheese : MonoBehaviour
{
    public GameObject objSource;
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.name.Contains("cruet"))
        {
            GameObject cheese = Instantiate<GameObject>(objSource, transform.parent);
            cheese.transform.position = transform.position;
            cheese.transform.rotation = transform.rotation;
        }    
    }
}
