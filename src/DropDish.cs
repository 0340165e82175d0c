/*
 * Extends ThrowObject with dish handling that acts only while the object is held: touching a
 * collider named "dish" marks that object's Cook as holding a dish and locks this object in place,
 * and leaving "dish_01_middle (2)" clears all rigidbody constraints.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class DropDish : ThrowObject
{
    public DropDish()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    private void OnCollisionExit(Collision collision)
    {
        if (this.isAttach)
        {
            if (collision.collider.name.Equals("dish_01_middle (2)"))
            {
                this.MeltPos(); 
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (this.isAttach)
        {
            if (collision.collider.name.Equals("dish_01_middle (2)"))
            {

            }

            if (collision.collider.name.Equals("dish")) {
                Cook dish = collision.gameObject.GetComponent<Cook>();
                if (!dish.isDish) {
                    dish.isDish = true;
                    this.FixedPosition();
                }
            }
        }
    }
}
