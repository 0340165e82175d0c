/*
 * Quits the application as soon as a VR hand picks this button.
 */
using Valve.VR.InteractionSystem;
using UnityEngine;

public class YesBtn : ThrowObject
{
    public override void OnPickHand(Hand hand)
    {
        Application.Quit();
    }
}
