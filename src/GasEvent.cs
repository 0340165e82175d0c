/*
 * Drives a gas range switch that turns its burner on or off when grabbed. OnPickHand decides by
 * game mode whether a grab toggles: Study only at particular theme steps and only while armed by
 * SetEvent, Test always, and Free only for the switch that fits the current theme. GasOn and
 * GasOff rotate the knob, toggle the flame and tell GameMgr whether the "Pan" or "Pot" burner is
 * lit. GasOff runs half a second after GasOff_Effect. isFirst flips on each arming, and
 * HoverGasEvent reads it to pick its hint animation.
 */
using UnityEngine;

public class GasEvent : ThrowObject
{
    Valve.VR.InteractionSystem.Hand hand;
    Collider coll;
    /// <summary>
    /// isEvent gates grabs in Study mode; isFirst alternates between true and false on each
    /// SetEvent(true).
    /// </summary>
    bool isHandAttach, isFirst, isEvent;
    private Vector3 handRot = Vector3.zero;

    /// <summary>
    /// Current burner state; each toggle path flips it before calling GasOn or GasOff_Effect.
    /// </summary>
    public bool isOpen;
    [SerializeField]
    GameObject objEffect2, objFireEffect;
    [SerializeField]
    BubbleEvent objBubbleEffect;
    [SerializeField]
    GameObject objComplete; //완료인지 체크


    public override void Start()
    {
        base.Start();
        coll = GetComponent<Collider>();
    }

    /// <summary>
    /// Arms the hint by marking this as the current event and showing the highlight effect.
    /// </summary>
    public override void OnHint()
    {
        Debug.Log("가스레인지 스위치 온!!!");

        isCurEvent = true;
        objEffect2.SetActive(true);
    }

    public override void HideEffect()
    {
        objEffect2.SetActive(false);
    }

    /// <summary>
    /// Only arming flips isFirst, so three armings leave it true, then false, then true; disarming
    /// leaves it unchanged.
    /// </summary>
    public void SetEvent(bool state)
    {
        if(state)
        {
            if(!isFirst)
            {
                isFirst = true;
            }
            else
            {
                isFirst = false;
            }
        }
        isEvent = state;
    }

    public bool IsFirst()
    {
        return isFirst;
    }

    /// <summary>
    /// The collider is toggled together with arming, so the switch can be grabbed only while armed.
    /// </summary>
    public void SetDrag(bool state)
    {
        coll.enabled = state;
        SetEvent(state);
    }

    public override void OnPickHand(Valve.VR.InteractionSystem.Hand hand)
    {   
        this.hand = hand;
        isHandAttach = true;

        // In Study mode an unarmed switch ignores the grab, though the hand has already been
        // recorded above.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if(!isEvent)
            {
                return;
            }
            GameMgr gmMgr = GameMgr.GetInstance();

                // Ramen opens the gas on step 3 and closes it on step 6; steak opens on step 4 and
                // closes on step 9. On any other step nothing toggles.
                if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Ramen && GameMgr.GetInstance().nCurStepNo == 3)
                {
                    objEffect2.SetActive(false);
                    isEvent = false;
                    isOpen = true;
                    gmMgr.SuccessPlay();
                    GasOn();
                }
                else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Ramen && GameMgr.GetInstance().nCurStepNo == 6)
                {
                    objEffect2.SetActive(false);
                    isEvent = false;
                    isOpen = false;
                    gmMgr.SuccessPlay();
                    GasOff_Effect();
                }
                else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak && GameMgr.GetInstance().nCurStepNo == 4)
                {
                    objEffect2.SetActive(false);
                    isEvent = false;
                    isOpen = true;
                    gmMgr.SuccessPlay();
                    GasOn();
                }
                else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak && GameMgr.GetInstance().nCurStepNo == 9)
                {
                    objEffect2.SetActive(false);
                    isEvent = false;
                    isOpen = false;
                    gmMgr.SuccessPlay();
                    GasOff_Effect();
                }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            if(isOpen)
            {
                isOpen = false;
                GasOff_Effect();
            }
            else
            {
                isOpen = true;
                GasOn();
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            // In Free mode the ramen theme accepts only the object named "Gasrange_Switch" and the
            // steak theme accepts every other switch; grabbing the wrong one counts as a failure.
            if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Ramen)
            {
                if(gameObject.name.Equals("Gasrange_Switch"))
                {
                    if(isOpen)
                    {
                        isOpen = false;
                        GasOff_Effect();
                    }
                    else
                    {
                        isOpen = true;
                        GasOn();
                    }
                }
                else
                {
                    GameMgr.GetInstance().Fail_Renew();
                }
            }
            else if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak)
            {
                if(!gameObject.name.Equals("Gasrange_Switch"))
                {
                    if(isOpen)
                    {
                        isOpen = false;
                        GasOff_Effect();
                    }
                    else
                    {
                        isOpen = true;
                        GasOn();
                    }
                }
                else
                {
                    GameMgr.GetInstance().Fail_Renew();
                }
            }
        }

        // Runs after every mode branch, even when nothing toggled. It forwards isOpen as 1 or 0 on
        // code 3 for names containing "Meat" and on code 2 otherwise.
        if(!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
        {
            if(gameObject.name.Contains("Meat"))
            {
                GameMgr.GetInstance().SendSwitch(3, (isOpen ? 1 : 0));
            }
            else
            {
                GameMgr.GetInstance().SendSwitch(2, (isOpen ? 1 : 0));
            }
        }
    }

    public void SetFireEffect(bool state)
    {
        objFireEffect.SetActive(state);
    }


    public void GasOn()
    {
        // A GasOff still pending from a close within the last 0.5 s would undo this opening.
        CancelInvoke("GasOff");
        // The open pose is a 100-degree local turn about Y. GasOff returns the knob to zero, and
        // HoverGasEvent snaps to the same two angles.
        Vector3 BigLeftGasrangeOut = new Vector3(0, 100, 0);
        transform.localRotation = Quaternion.Euler(BigLeftGasrangeOut);
        SetFireEffect(true);
        GameMgr.GetInstance().PlayEffect(SoundEffect.Button);

        // Study passes whether objComplete is showing, while Free and Test always pass true.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if(gameObject.name.Contains("Meat"))
            {
                GameMgr.GetInstance().GasOn("Pan", objComplete.activeSelf);
            }
            else
            {
                GameMgr.GetInstance().GasOn("Pot", objComplete.activeSelf);
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            string strPan = string.Empty;
            if(gameObject.name.Contains("Meat"))
            {
                strPan = "Pan";
            }
            else
            {
                strPan = "Pot";
            }
            GameMgr.GetInstance().GasOn(strPan, true);
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            string strPan = string.Empty;
            if(gameObject.name.Contains("Meat"))
            {
                strPan = "Pan";
            }
            else
            {
                strPan = "Pot";
            }
            GameMgr.GetInstance().GasOn(strPan, true);
        }
    }
    /// <summary>
    /// The click sound plays at once. The knob, flame and GameMgr update follow 0.5 s later through
    /// a name-based Invoke, which GasOn cancels.
    /// </summary>
    public void GasOff_Effect()
    {
        GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
        Invoke("GasOff", 0.5f);
    }
    
    public void GasOff()
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
        // The bubbles are hidden only when the bubble object is assigned and active.
        if(objBubbleEffect != null && objBubbleEffect.gameObject.activeSelf)
        {
            objBubbleEffect.HideBubble();
        }
        SetFireEffect(false);

        // Test and Free report the burner off to GameMgr, while Study stops the repeating sound
        // effect instead.
        if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            string strPan = string.Empty;
            if(gameObject.name.Contains("Meat"))
            {
                strPan = "Pan";
            }
            else
            {
                strPan = "Pot";
            }
            GameMgr.GetInstance().GasOn(strPan, false);
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            string strPan = string.Empty;
            if(gameObject.name.Contains("Meat"))
            {
                strPan = "Pan";
            }
            else
            {
                strPan = "Pot";
            }
            GameMgr.GetInstance().GasOn(strPan, false);
        }
        else
        {
            GameMgr.GetInstance().RepeatEffectOff();
        }
    }


    public override void OnDetachHand(Valve.VR.InteractionSystem.Hand hand)
    {
        this.hand = null;
        isHandAttach = false;
    }

    public override void OnHover()
    {
        base.OnHover();
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }

    /// <summary>
    /// Toggles regardless of game mode and step, disarms the switch and always reports a success.
    /// </summary>
    public void handleSwitch()
    {
        objEffect2.SetActive(false);
        isEvent = false;
        GameMgr gmMgr = GameMgr.GetInstance();

        if(isOpen)
        {
            isOpen = false;
            GasOff_Effect();
            gmMgr.SuccessPlay();
        }
        else
        {
            isOpen = true;
            GasOn();
            gmMgr.SuccessPlay();
        }
    }
}
