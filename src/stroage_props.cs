/*
 * Grabbable storage prop. Two seconds after Start it finds its next-step effect by scene path: the
 * sandwich dish effect by default, or the blender effect for either juice theme. Picking up or
 * dropping a prop set to Bread turns the dish manager's effect on or off.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class stroage_props : ThrowObject
{
    public Cook_Sandwich prop;

    public override void Start()
    {
        base.Start();
        // Until this runs, objNextEffect keeps whatever value it had before.
        Invoke("Set_NextEffect", 2f);
    }
    public void Set_NextEffect()
    {
        // GameObject.Find returns null if the path does not exist in the scene.
        objNextEffect = GameObject.Find("Cook/Cook_Sandwich/dish_trigger/Effect");
        if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice)
        {
            objNextEffect = GameObject.Find("Cook/Cook_Juice/blender/Effect");    
        }
    }

    public override void OnPickHand(Hand hand)
    {
        base.OnPickHand(hand);
        if (prop.Equals(Cook_Sandwich.Bread))
        {
            GameMgr.GetInstance().dishmanager.ShowEffect(true);
        }
    }

    public override void OnDetachHand(Hand hand)
    {
        base.OnDetachHand(hand);
        if (prop.Equals(Cook_Sandwich.Bread))
        {
            GameMgr.GetInstance().dishmanager.ShowEffect(false);
        }
    }
}
