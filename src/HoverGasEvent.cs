/*
 * Plays a hint animation on a gas range knob while this child object is enabled. The parent must
 * carry GasEvent, and its IsFirst picks the reverse or forward clip. On disable the parent knob is
 * snapped to the matching open (100°) or closed (0°) pose.
 */
using UnityEngine;

public class HoverGasEvent : MonoBehaviour
{
    [SerializeField]
    Animation ani;

    /// <summary>
    /// Same open rotation that GasEvent.GasOn applies to the knob.
    /// </summary>
    Vector3 vecOpen= new Vector3(0f, 100f, 0f);

    void OnEnable()
    {
        ani.enabled = true;

        bool CurOpen = transform.parent.GetComponent<GasEvent>().IsFirst();
        if(CurOpen)
        {
            ani.Play("gasrange_reverse");
        }
        else
        {
            ani.Play("gasrange");
        }
    }
    void OnDisable()
    {   
        GameObject objBigLeftGasrange = transform.parent.gameObject;
        bool CurOpen = objBigLeftGasrange.GetComponent<GasEvent>().IsFirst();
        if(CurOpen)
        {
            objBigLeftGasrange.transform.localRotation = Quaternion.Euler(vecOpen);
        }
        else
        {    
            objBigLeftGasrange.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        ani.Stop();
        ani.enabled = false;
    }
}
