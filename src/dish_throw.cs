/*
 * Makes the finished sandwich dish grabbable by setting its grab flags and making its rigidbody
 * dynamic so physics acts on it.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class dish_throw : ThrowObject
{
    public void Set_throwable()
    {
        throwable.attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.TurnOnKinematic;
        GetComponent<Rigidbody>().isKinematic = false;
    }
}
