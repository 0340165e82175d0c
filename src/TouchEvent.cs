/*
 * A ThrowObject whose hand pick-up and release simply defer to the base class.
 */
using UnityEngine;

using Valve.VR.InteractionSystem;

public class TouchEvent : ThrowObject
{
    public override void OnPickHand(Hand hand)
    {
        base.OnPickHand(hand);
    }

    public override void OnDetachHand(Hand hand)
    {
        base.OnDetachHand(hand);
    }
}
