/*
 * Trigger volume that sends Reposit to objects entering it, skipping anything tagged Players, any
 * FoodProp with no ThrowObject and any FoodProp whose ThrowObject has isDelivery set.
 */
using UnityEngine;

public class RespawnDeliveryZone : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        string strTag = other.gameObject.tag;

        if (strTag.Equals("Players")) return;
        if (!strTag.Equals("FoodProp"))
        {
            other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            ThrowObject throwObj = other.gameObject.GetComponent<ThrowObject>();
            if (throwObj != null && !throwObj.isDelivery)
            {
                other.gameObject.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
