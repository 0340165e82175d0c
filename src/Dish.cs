/*
 * Turns the first bread that touches the dish into a sandwich: it calls MakeSandwich, removes the
 * dish's MeshCollider and destroys the bread, while isCollision, cleared when bread leaves, stops
 * one contact counting twice.
 */
using UnityEngine;

// 식기는 접시만 계산함
public class Dish : ThrowObject
{
    public override void Start()
    {
        base.Start();
    }

	private void OnCollisionExit(Collision collision)
	{
		if (collision.collider.name.Contains("bread"))
		{
			isCollision = false;
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (!isCollision && collision.collider.name.Contains("bread"))
		{
			isCollision = true;

			GameMgr.GetInstance().MakeSandwich();
            Destroy(gameObject.GetComponent<MeshCollider>());
            Destroy(collision.gameObject);
        }
	}
}
