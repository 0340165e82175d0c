/*
 * A cut tomato prop that uses the shelf effect under Cook/Pre_Tomato as its next effect, and shows
 * that effect when grabbed during its current event.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class cutted_tomato : stroage_props
{
    GameObject Next_Effect;
    public override void Start()
    {
        base.Start();
        CancelInvoke("Set_NextEffect");
        objNextEffect = GameObject.Find("Cook/Pre_Tomato/Shelf_Effect");
    }
    public override void OnPickHand(Hand hand)
    {
        base.OnPickHand(hand);
        if(isCurEvent)
        {
            NextEffect();
        }
    }
}
