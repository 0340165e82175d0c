/*
 * Toggles the Animator's boolean "state" parameter each time a hand picks the object up, so
 * successive pick-ups flip the animation between its two states; letting go does nothing.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class AniEvent : ThrowObject
{
    private Animator anim;
    public AniEvent() : base()
    {
    }

    public override void Start()
    {
        base.Start();

        // Start must run before any pick-up, since PlayAnimation reads this Animator.
        anim = GetComponent<Animator>();
    }

    public override void OnPickHand(Valve.VR.InteractionSystem.Hand hand)
    {
        PlayAnimation();
    }

    public override void OnDetachHand(Valve.VR.InteractionSystem.Hand hand)
    {
    }

    public void PlayAnimation()
    {
        if (!anim.GetBool("state"))
        {
            anim.SetBool("state", true);
        }
        else
        {
            anim.SetBool("state", false);
        }
    }
}
