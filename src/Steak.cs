/*
 * Steak model with visual stages for baking and seasoning. DrawBake shows one objBake entry by
 * index. AddProp accepts pepper and then salt, in that order, each one shown through DrawDeco.
 * Salt triggers Success and, after GameMgr.Get_Success_Length() seconds, moves the lesson to the
 * Bake step. Enabling the object resets the visuals and allows seasoning, while disabling it sets
 * curStep to 0 so AddProp refuses props.
 */
using UnityEngine;

using Valve.VR;
using Valve.VR.InteractionSystem;

public class Steak : ThrowObject
{
    public enum Steak_Bake_State
    {
        Raw = 0,
        Boiled = 1,
        Burn = 2
    }

    private enum Steak_Deco
    {
        Idle = -1,
        Pepper = 0,
        Salt
    }

    private Collider coll;

    private Interactable interact;


    [SerializeField]
    private GameObject[] objDeco;

    [SerializeField]
    private GameObject[] objBake;
    /// <summary>
    /// Index of the objBake entry currently shown; GetMeatState returns it.
    /// </summary>
    private int stateBake;

    /// <summary>
    /// Seasoning progress: 0 blocks AddProp, 1 waits for pepper, 2 waits for salt, 3 is done.
    /// </summary>
    private int curStep;

    public override void Start()
    {
        base.Start();
        coll = GetComponent<Collider>();

        interact = GetComponent<Interactable>();

        DrawBake(0);
    }

    private void OnEnable()
    {
        Init();
        DrawBake(0);
        curStep = 1;
    }

    private void OnDisable()
    {
        Init();
        curStep = 0;
    }

    private void Init()
    {
        for (int i = 0; i < objBake.Length; ++i)
        {
            objBake[i].SetActive(false);
        }
    }

    public void DrawBake(int state)
    {
        Init();

        stateBake = state;
        // state must be a valid index into objBake. Values of 1 and above also turn on the
        // inherited objEffect.
        objBake[state].SetActive(true);
        if (state >= 1)
        {
            objEffect.SetActive(true);
        }
    }

    public bool AddProp(string propName)
    {
        if (curStep == 0)
        {
            return false;
        }

        // A prop that does not match the current step still returns true but does not advance.
        // Only curStep 0 returns false.
        if (curStep == 1 && propName.Contains("Pepper"))
        {
            DrawDeco(0);
            curStep++;
        }
        else if (curStep == 2 && propName.Contains("Salt"))
        {
            DrawDeco(1);
            curStep++;
        }
        return true;
    }

    public int GetMeatState()
    {
        return stateBake;
    }

    public void DrawDeco(int state)
    {
        objDeco[state].SetActive(true);
        if (state == 1)
        {
            GameMgr.GetInstance().Success();
            Invoke("ShowBake", GameMgr.GetInstance().Get_Success_Length());
        }
        else
        {
            GameMgr.GetInstance().SuccessPlay();
        }
    }

    public void ShowBake()
    {
        GameMgr.GetInstance().nCurStepNo = (int)GameMgr.Concept6.Bake;
        GameMgr.GetInstance().ShowHint();
    }

    public override void OnPickHand(Hand hand)
    {
        base.OnPickHand(hand);
    }
    public override void OnDetachHand(Hand hand)
    {
        base.OnDetachHand(hand);
    }

    private void OnDestroy()
    {
    }

    public void SetPickup(bool state)
    {
        coll.enabled = state;

        if (state)
        {
            throwable.attachmentFlags = Hand.AttachmentFlags.SnapOnAttach | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement | Hand.AttachmentFlags.TurnOnKinematic;
            rigid.isKinematic = false;
        }
        else
        {
            // Flags of 0 make the steak ungrabbable, and the kinematic rigidbody keeps physics
            // from moving it.
            throwable.attachmentFlags = 0;
            rigid.isKinematic = true;
        }
    }
}
