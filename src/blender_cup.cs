/*
 * Extends ThrowObject for the blender's cup, switching how it can be grabbed and whether it shows
 * a water fill. blender_blade calls TurnOn_Throwable and ShowWater after a mix, and SetEmpty
 * undoes the fill. Whether water is showing decides if a reposition is skipped or preceded by
 * emptying.
 */
using UnityEngine;

public class blender_cup : ThrowObject
{
    private bool restart;
    private bool isEmpty;
    public GameObject objEmitter;
    public GameObject objWater;
    [SerializeField]
    private GameObject objParticle;
    public blender_trigger_new trigger;
    [SerializeField]
    private Collider meshcoll;

    public override void Start()
    {
        base.Start();
        // One second after start, the effect objects are looked up by scene path into the
        // inherited objEffect and objNextEffect.
        Invoke("Set_Effect", 1f);
    }

    public void TurnOn_Throwable()
    {
        // Unlike EarnComponent, these flags leave out VelocityMovement.
        throwable.attachmentFlags = (Valve.VR.InteractionSystem.Hand.AttachmentFlags.DetachFromOtherHand |
                                     Valve.VR.InteractionSystem.Hand.AttachmentFlags.ParentToHand |
                                     Valve.VR.InteractionSystem.Hand.AttachmentFlags.TurnOnKinematic);
    }

    public override void EarnComponent()
    {
        throwable.attachmentFlags = (Valve.VR.InteractionSystem.Hand.AttachmentFlags.DetachFromOtherHand |
                                     Valve.VR.InteractionSystem.Hand.AttachmentFlags.ParentToHand |
                                     Valve.VR.InteractionSystem.Hand.AttachmentFlags.VelocityMovement |
                                     Valve.VR.InteractionSystem.Hand.AttachmentFlags.TurnOnKinematic);

        interactable.enabled = true;
        rigid.isKinematic = false;
    }

    public void TurnOn_Switch()
    {
        ReleaseComponent();
    }

    private void Set_Effect()
    {
        objEffect = GameObject.Find("Cook/Cook_Juice/blender/Effect");
        objNextEffect = GameObject.Find("Cook/Cook_Juice/glass_trigger/Effect");
    }

    public override void OnDetachHand(Valve.VR.InteractionSystem.Hand hand)
    {
        base.OnDetachHand(hand);
    }

    public override void ImmediatelyReposit()
    {
        // A cup showing water is not snapped back, so blender_reposit's request does nothing while
        // the cup is filled.
        if(!objWater.activeSelf)
        {
            base.ImmediatelyReposit();
        }  
    }

    public override void Reposit()
    {
        if (VRConfig.gamemode == (int)VRConfig.GameMode.Free)
        {
            // In Free mode a filled cup is emptied and made grabbable again before the base
            // reposition runs.
            if(objWater.activeSelf)
            {
                SetEmpty(true);
                EarnComponent();
            }

            base.Reposit();
        }
        else
        {
            base.Reposit();
        }
    }

    public void ShowWater()
    {
        objWater.SetActive(true);
        // The mesh collider stays off while the water is shown and comes back on when
        // SetEmpty(true) hides the water.
        meshcoll.enabled = false;
    }

    public void SetEmpty(bool state)
    {
        isEmpty = state;
    
        // SetEmpty(false) only records the flag and changes no objects.
        if(state)
        {
            objParticle.SetActive(false);
            objWater.SetActive(false);
            meshcoll.enabled = true;
        }
    }
}
