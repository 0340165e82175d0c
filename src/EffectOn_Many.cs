/*
 * Turns hints on for every serialized ThrowObject, also calling ReleaseSilsup on non-server
 * classroom clients, and ends each object's event when switched off.
 */
using UnityEngine;

public class EffectOn_Many : MonoBehaviour
{
    [SerializeField]
    private ThrowObject[] objects;

    public void All_EffectOn()
    {
        foreach (var item in objects)
        {
            item.OnHint();
            if (!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                item.ReleaseSilsup();
        }
    }
    public void All_EffectOff()
    {
        foreach (var item in objects)
        {
            item.FinishEvent();
        }
    }
}
