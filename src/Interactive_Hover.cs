using UnityEngine;
using Valve.VR.InteractionSystem;

/// <summary>
/// Turns hover updates into OnHover and OnRelease messages sent to this object.
/// </summary>
public class Interactive_Hover : Interactable
{
    float checkTime_L;
    float checkTime_R;

    private float HOVER_OUT_TIME = 0.05f;
    private InteractableHoverEvents events;

    protected override void Start()
    {
        events = GetComponent<InteractableHoverEvents>();
    }

    protected override void OnAttachedToHand(Hand hand)
    {
        base.OnAttachedToHand(hand);
    }


    protected override void OnDetachedFromHand(Hand hand)
    {
        base.OnDetachedFromHand(hand);
    }

    public void LaserHoverUpdate() 
    {
        HandHoverUpdate();
    }

    protected override void HandHoverUpdate()
    {
        // DontRequireReceiver lets objects without an OnHover handler ignore the message without
        // an error.
        gameObject.SendMessage("OnHover", null, SendMessageOptions.DontRequireReceiver);
        isHovering = true;
    }

    /// <summary>
    /// isHovering is cleared every frame, so OnRelease is sent once, on the first frame with no
    /// hover update between two Update calls after one with it.
    /// </summary>
    protected override void Update()
    {
        if (wasHovering == true && isHovering == false)
        {
            gameObject.SendMessage("OnRelease", null, SendMessageOptions.DontRequireReceiver);
        }

        wasHovering = isHovering;
        isHovering = false;
    }
}
