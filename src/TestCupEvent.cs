/*
 * Grabbing this cup does nothing, because the empty pick-up override skips ThrowObject's handling.
 */
using UnityEngine;

public class TestCupEvent : ThrowObject
{
    public override void OnPickHand(Valve.VR.InteractionSystem.Hand hand)
    {
        
    }
}
