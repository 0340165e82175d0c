/*
 * Tongs that carry a steak between stations, with progress kept as a number in curState.
 * CheckEvent takes a station name and moves Idle → Steak_Rare on "Steak", Steak_Rare → Meat on
 * "Pan", 3 → 4 on "Pan" (storing a meat state), and 4 → Idle on "Dish". Each step switches the
 * hover transforms and the visible models. State 3 is Meat while held: OnPickHand enters it and
 * OnDetachHand leaves it.
 */
using Valve.VR.InteractionSystem;

using UnityEngine;

public class StickEvent : ThrowObject
{
    private enum TongsState
    {
        Idle = 0,
        Steak_Rare,
        Meat
    }

    private enum TongsType
    {
        Idle = 0,
        Press
    }

    private Collider coll;

    [SerializeField]
    private GameObject objNextEffect2;
    [SerializeField]
    private GameObject objNextEffect3;
    [SerializeField]
    private GameObject objRare;

    [SerializeField]
    private GameObject[] objMeat;

    [SerializeField]
    private GameObject[] objStickType;

    [SerializeField]
    private Transform[] transHover;

    /// <summary>
    /// 0 Idle, 1 Steak_Rare, 2 Meat, plus the unnamed states 3 (Meat while held) and 4 (meat taken
    /// from the pan).
    /// </summary>
    private int curState;
    private int curType;

    // meat
    private bool isAttachMeat;
    /// <summary>
    /// Index into objMeat for the attached meat, meaningful only while isAttachMeat is true.
    /// </summary>
    private int curMeatState;

    

    public override void Start()
    {
        base.Start();
        coll = GetComponent<Collider>();
    }

    private void InitType()
    {
        for(int i = 0; i < objStickType.Length; ++i)
        {
            objStickType[i].SetActive(false);
        }
    }

    private void SetType(TongsType type)
    {
        switch(type)
        {
            case TongsType.Idle:
                Vector3 rotate = new Vector3(-90, 0, 0);

                for (int i = 0; i < transHover.Length; ++i)
                {
                    transHover[i].localRotation = Quaternion.Euler(rotate);
                }
                break;

            case TongsType.Press:
                // Press turns the first two hover transforms 7 degrees about z in opposite
                // directions, so transHover needs at least two entries.
                transHover[0].localRotation = Quaternion.Euler(new Vector3(-90, 0f, -7f));
                transHover[1].localRotation = Quaternion.Euler(new Vector3(-90, 0f, 7f));
                break;
        }

        

        // Every caller runs InitType first, so only the chosen type model ends up active.
        objStickType[(int)type].SetActive(true);
    }

    public override void OnPickHand(Hand hand)
    {
        // Flags of 0 mean pick-up is disabled, so the hand is refused and the base method is not
        // called. OnGetControl sets the flags again.
        if (throwable.attachmentFlags == 0)
        {
            return;
        }

        // Picking up in Meat switches to 3, the only state in which "Pan" takes the meat.
        // Releasing the tongs returns to Meat.
        if(curState == (int)TongsState.Meat)
        {
            curState = 3;
        }

        base.OnPickHand(hand);
    }

    public override void OnDetachHand(Hand hand)
    {
        if (curState == 3)
        {
            curState = (int)TongsState.Meat;
        }

        base.OnDetachHand(hand);
    }

    public void OnGetControl()
    {
        coll.enabled = true;
        throwable.attachmentFlags = Hand.AttachmentFlags.SnapOnAttach | Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.TurnOnKinematic;
    }

    public bool IsAttachedObject()
    {
        return isAttach;
    }

    public bool CheckEvent(string name, int state)
    {
        // Names are matched exactly, not by substring. An unmatched name or state returns false
        // and changes nothing.
        switch (curState)
        {
            case (int)TongsState.Idle:
                switch (name)
                {
                    case "Steak":
                        GameMgr.GetInstance().PlayEffect2(SoundEffect.Pinch);
                        InitType();
                        SetType(TongsType.Press);

                        objRare.SetActive(true);
                        curState = (int)TongsState.Steak_Rare;

                        objNextEffect2.SetActive(true);
                        return true;
                }
                break;

            case (int)TongsState.Steak_Rare:
                switch (name)
                {
                    case "Pan":
                        InitType();
                        SetType(TongsType.Idle);
                        
                        objRare.SetActive(false);

                        // In Steak_Rare, touching the pan leaves the rare steak behind and returns
                        // the tongs to the idle shape.
                        curState = (int)TongsState.Meat;

                        objNextEffect2.SetActive(true);
                        return true;
                }
                break;

            case 3:
                switch (name)
                {
                    case "Pan":
                        GameMgr.GetInstance().PlayEffect2(SoundEffect.Pinch);
                        InitType();
                        SetType(TongsType.Press);

                        curState = 4;
                        // state selects which objMeat entry DrawMeat shows, so it must be a valid
                        // index at this point.
                        curMeatState = state;
                        isAttachMeat = true;

                        DrawMeat();
                        objNextEffect3.SetActive(true);
                        return true;
                }
                break;

            case 4:
                switch(name)
                {
                    case "Dish":
                        InitType();
                        InitMeat();
                        SetType(TongsType.Idle);

                        curState = (int)TongsState.Idle;
                        curMeatState = 0;
                        isAttachMeat = false;
                        return true;
                }
                break;
        }
        return false;
    }

    public bool CheckEvent(string name)
    {
        // Passes -1 as the meat state, which only the state 3 branch uses.
        return CheckEvent(name, -1);
    }

    /// <summary>
    /// 다음단계 보여주기.
    /// </summary>
    public void CheckEffect()
    {
        // Acts only while isCurEvent is set. It shows the hint effect for the next step from the
        // current state.
        if (isCurEvent)
        {
            isNext = true;

            switch (curState)
            {
                case (int)TongsState.Idle:
                    HideEffect();
                    objNextEffect.SetActive(true);
                    break;

                case (int)TongsState.Steak_Rare:
                    objNextEffect2.SetActive(true);
                    break;

                case (int)TongsState.Meat:
                case 3:
                    HideEffect();
                    objNextEffect2.SetActive(true);
                    break;

                case 4:
                    objNextEffect3.SetActive(true);
                    break;
            }
        }
    }

    public bool EarnSteak()
    {
        // Same transition as the Idle "Steak" case of CheckEvent, but without the pinch sound.
        if (curState == (int)TongsState.Idle)
        {
            InitType();
            SetType(TongsType.Press);

            objRare.SetActive(true);
            curState = (int)TongsState.Steak_Rare;

            objNextEffect2.SetActive(true);

            return true;
        }
        return false;
    }


    ///////////////////////////////Meat
    /// <summary>
    /// 고기 부착
    /// </summary>
    public void DrawMeat()
    {
        if (isAttachMeat)
        {
            objMeat[curMeatState].SetActive(true);
        }
    }

    /// <summary>
    /// 고기 초기화
    /// </summary>
    public void InitMeat()
    {
        for (int i = 0; i < objMeat.Length; ++i)
        {
           objMeat[i].SetActive(false);
        }
    }

    /// <summary>
    /// 고기 상태 반환
    /// </summary>
    /// <returns></returns>
    public int GetMeatState()
    {
        if (isAttachMeat)
        {
            return curMeatState;
        }

        // -1 means no meat is attached.
        return -1;
    }
}
