/*
 * Records food placed on a tray. Each object tagged "FoodProp" that enters the trigger is added to
 * GameMgr's in_tray_object under its instance ID, while hands and tools are ignored.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class Tray_Free : MonoBehaviour
{
    private GameObject objDelivery;
    private int objId = -1;
    private int nCurrentID = -1;

    void OnTriggerEnter(Collider other)
    {
        string strTag = other.gameObject.tag;

        if (strTag.Equals("Hand"))
            return;

        if (strTag.Equals("ToolsProp"))
        {
        }
        else if (strTag.Equals("FoodProp"))
        {
            GameObject obj = other.gameObject;
            GameMgr instance = GameMgr.GetInstance();

            // nCurrentID skips repeated enters from the same object in a row, and ContainsKey
            // keeps an ID from being added twice.
            if (nCurrentID == obj.GetInstanceID()) return;
            nCurrentID = obj.GetInstanceID();

            if (!instance.in_tray_object.ContainsKey(other.gameObject.GetInstanceID()))
                instance.in_tray_object.Add(nCurrentID, obj);
        }
    }

    void OnTriggerExit(Collider other)
    {
    }
}
