/*
 * Tracks the one steak that sits in the frying pan and times its baking. A steak comes in through
 * OnTriggerEnter, where each game mode has its own branch, or through Server_Steak_Pan. Both store
 * it in objSteak and set isInTheSteak. Update then runs a countdown gauge while
 * GameMgr.IsGasrange("Pan") returns true. When the countdown ends, CallEvent marks the steak as
 * Boil. In Test mode, OnTriggerExit clears all of this state when that same steak leaves, so the
 * pan can take another one.
 */
using Valve.VR.InteractionSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 고기가 투하되면 해당 클래스호출 - 2016.11.11
/// </summary>
public class DropSteak2Event : DropEvent
{
    /// <summary>
    /// Steak component that SetPickup forwards to. It is separate from the Steak_Free that objSteak
    /// tracks.
    /// </summary>
    [SerializeField]
    private Steak steak;
    public GameObject objComplete;

    [SerializeField]
    private GameObject objFireEffect;
    [SerializeField]
    private GameObject objSmokeEffect;

    [SerializeField]
    private Image img;
    /// <summary>
    /// Bake duration, in the same units as Time.deltaTime (seconds). The countdown starts from this
    /// value.
    /// </summary>
    [SerializeField]
    private int MAX_TIME;

    /// <summary>
    /// Remaining bake time. 0 means no countdown is in progress. That is the only case in which
    /// Update calls DrawGauge; otherwise it just shows the gauge again.
    /// </summary>
    private float curTime;

    public Transform transPanSteak;

    [SerializeField]
    private GasEvent gas;

    /// <summary>
    /// Set together with objSteak whenever a steak is accepted. Both are checked before another
    /// steak is accepted, so the pan holds one steak at a time.
    /// </summary>
    private bool isInTheSteak;

    private Steak_Free objSteak;
    /// <summary>
    /// Toggled by Update while the gas is on; see Update.
    /// </summary>
    private bool isBake;
    /// <summary>
    /// Set by CallEvent. While it is true, Update skips the gas-driven countdown until
    /// OnTriggerExit clears it.
    /// </summary>
    private bool isBaked;

    /// <summary>
    /// Steak that the classroom server places through Server_Steak_Pan.
    /// </summary>
    [SerializeField]
    private GameObject objSteak_Server;

    protected override void Start()
    {
        base.Start();
    }

    public void SetSmokeEffect(bool state)
    {
        objSmokeEffect.SetActive(state);
    }

    /// <summary>
    /// 파티클 충돌 2016.11.19
    /// </summary>
    /// <param name="other"></param>
    private void OnParticleCollision(GameObject other)
    {
        if (VRConfig.gamemode == VRConfig.Gamemode.Study && GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Steak)
        {
            return;
        }
    }

    /// <summary>
    /// 충돌감지 - 2016.11.08
    /// </summary>
    /// <param name="collision">충돌체</param>
    public override void OnCollisionEnter(Collision collision)
    {
    }

    
    /// <summary>
    /// 서버가 고기를 넣었을 때 호출
    /// </summary>
    public void Server_Steak_Pan()
    {
        // The server's hand lets go of the steak, found by its object name, before the steak is
        // moved into the pan.
        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(objSteak_Server.name);

        Steak_Free s = objSteak_Server.GetComponent<Steak_Free>();
        if (s != null)
        {
            objSteak = s;
            isInTheSteak = true;

            // These are the same placement steps as the Free-mode branch of OnTriggerEnter: strip
            // the grab components, snap to transPanSteak, then mark the steak as in the pan.
            // Unlike that branch, no classroom switch is sent.
            s.ReleaseComponent();

            s.gameObject.transform.position = transPanSteak.position;
            s.gameObject.transform.rotation = transPanSteak.rotation;

            s.SetInThePan(true);
            HideEffect();
            GameMgr.GetInstance().PlayEffect_MeatBake();
        }
    }

    /// <summary>
    /// 트리거체 충돌
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Each game mode handles the entering collider differently. All three accept a Steak_Free
        // only while the pan is empty.
        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Steak)
            {
                return;
            }

            if (!isInTheSteak && objSteak == null)
            {
                Steak_Free s = other.gameObject.GetComponent<Steak_Free>();
                if (s != null)
                {
                    // In Study mode the steak is accepted only at step number 5. At any other step
                    // it gets a Reposit message instead.
                    if (GameMgr.GetInstance().nCurStepNo != 5)
                    {
                        other.transform.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        objSteak = s;
                        isInTheSteak = true;

                        // This branch does not snap the steak to transPanSteak itself. It only
                        // sends SetInThePan and plays the success and bake effects.
                        other.gameObject.SendMessage("SetInThePan", true, SendMessageOptions.DontRequireReceiver);
                        HideEffect();
                        GameMgr.GetInstance().SuccessPlay();
                        GameMgr.GetInstance().PlayEffect_MeatBake();
                    }
                }
            }
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            // In gamemode 2 anything entering the pan outside theme 6, or any prop whose name
            // lacks "Steak", counts as a failure; the prop is repositioned.
            if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Steak)
            {
                GameMgr.GetInstance().Fail_Renew();
                return;
            }

            if (!isInTheSteak && objSteak == null)
            {
                // The name is checked before the component. An object whose name lacks "Steak" is
                // rejected even if it carries Steak_Free.
                if (!other.gameObject.name.Contains("Steak"))
                {
                    // Only a prop (a ThrowObject) counts as a failure and is sent back; a hand
                    // or any other collider is ignored.
                    ThrowObject prop = other.gameObject.GetComponent<ThrowObject>();
                    if (prop != null)
                    {
                        GameMgr.GetInstance().Fail_Renew();
                        prop.Reposit();
                    }
                    return;
                }

                Steak_Free s = other.gameObject.GetComponent<Steak_Free>();
                if (s != null)
                {
                    objSteak = s;
                    isInTheSteak = true;

                    s.ReleaseComponent();

                    s.gameObject.transform.position = transPanSteak.position;
                    s.gameObject.transform.rotation = transPanSteak.rotation;

                    s.SetInThePan(true);
                    HideEffect();
                    GameMgr.GetInstance().PlayEffect_MeatBake();

                    // In classroom play the drop is also reported to GameMgr as a Steak_Drop_Pan
                    // switch event.
                    if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                    {
                        GameMgr.GetInstance().SendSwitch((int)Event_Type.Steak_Drop_Pan, 0);
                    }
                }
            }
        }
        else
        {
            // Any other mode, Test included, only records the steak and flags it as in the pan. It
            // adds no effects, relocation or scoring.
            if (!isInTheSteak && objSteak == null)
            {
                Steak_Free s = other.gameObject.GetComponent<Steak_Free>();
                if (s != null)
                {
                    objSteak = s;
                    isInTheSteak = true;

                    other.gameObject.SendMessage("SetInThePan", true, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Runs only in Test mode and only for the tracked steak, matched by instance ID.
        // isInTheSteak is tested first and is true only while objSteak is set, so objSteak is
        // never read when the pan is empty.
        if (VRConfig.gamemode == VRConfig.Gamemode.Test && isInTheSteak && objSteak.gameObject.GetInstanceID() == other.gameObject.GetInstanceID())
        {
            isInTheSteak = false;
            // Resets the steak's own bake time and every pan flag. Because curTime goes back to 0,
            // the next bake starts a fresh gauge through DrawGauge.
            objSteak.fBakeTime = 0;
            objSteak = null;
            isBake = false;
            isBaked = false;

            curTime = 0;
            img.gameObject.SetActive(false);

            GameMgr.GetInstance().PlayBake(false);

            other.gameObject.SendMessage("SetInThePan", false, SendMessageOptions.DontRequireReceiver);
        }
    }


    /// <summary>
    /// 프라이팬 UI 설정
    /// </summary>
    public void DrawGauge()
    {
        // The gauge starts from MAX_TIME, so the fill begins at 0.
        curTime = MAX_TIME;
        // Update calls this only when curTime is 0. An interrupted countdown therefore resumes
        // from where it stopped instead of restarting.
        img.gameObject.SetActive(true);
    }

    /// <summary>
    /// 프레임 틱마다 호출 - 2016.11.20
    /// </summary>
    private void Update()
    {
        // The baking path needs a tracked steak and a game mode value of at least 1. Otherwise a
        // gauge that is already visible keeps counting down, with no gas check.
        if (VRConfig.gamemode >= 1 && objSteak != null)
        {
            if (!isBaked)
            {
                // While the gas is on, isBake alternates every frame. When it is false, this
                // branch sets it and shows the gauge, calling DrawGauge only if curTime is 0. On
                // the next frame the else-if clears it again.
                if (GameMgr.GetInstance().IsGasrange("Pan") && !isBake)
                {
                    isBake = true;
                    if (curTime != 0)
                    {
                        img.gameObject.SetActive(true);
                    }
                    else
                    {
                        DrawGauge();
                    }
                }
                else if (GameMgr.GetInstance().IsGasrange("Pan"))
                {
                    isBake = false;
                }

                // The countdown advances only while the gas is on, the steak is not yet Boil and
                // the gauge is visible. Example: MAX_TIME 10 and curTime 7.5 give a fill of (10 −
                // 7.5) / 10 = 0.25.
                if (GameMgr.GetInstance().IsGasrange("Pan") && !objSteak.nCurBakeState.Equals(Steak_State.Boil) && img.gameObject.activeSelf)
                {
                    curTime -= Time.deltaTime;
                    // Fill rises from 0 toward 1 as curTime falls; a MAX_TIME of 0 would divide
                    // by zero.
                    img.fillAmount = (MAX_TIME - curTime) / MAX_TIME;
                    // curTime can overshoot below 0 within a frame. CallEvent then sets it back to
                    // exactly 0.
                    if (curTime <= 0)
                    {
                        CallEvent();
                    }
                }
            }
        }
        else
        {
            if (img.gameObject.activeSelf)
            {
                curTime -= Time.deltaTime;
                img.fillAmount = (MAX_TIME - curTime) / MAX_TIME;
                if (curTime <= 0)
                {
                    CallEvent();
                }
            }
        }
    }

    /// <summary>
    /// 다 구워졌을 때 호출
    /// </summary>
    public void CallEvent()
    {
        // Hiding the gauge and zeroing curTime means any later bake starts over from MAX_TIME
        // through DrawGauge.
        img.gameObject.SetActive(false);
        curTime = 0;
        img.fillAmount = curTime;

        // Study mode also shows the steak's particle and advances the lesson to the Bake step.
        // Other modes with a value of at least 1 only mark the steak as Boil. Free mode also gives
        // the steak back its grab components with EarnComponent.
        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            objSteak.SetSteakState(Steak_State.Boil);
            objSteak.ShowParticle();
            isBaked = true;
            GameMgr.GetInstance().NextStep((int)GameMgr.Concept6.Bake);
        }
        else if (VRConfig.gamemode >= 1)
        {
            objSteak.SetSteakState(Steak_State.Boil);
            isBaked = true;

            if(VRConfig.gamemode == VRConfig.Gamemode.Free)
            {
                objSteak.EarnComponent();
            }
        }
    }


    public void SetPickup(bool state)
    {
        // Forwards to Steak.SetPickup, which switches that steak's collider and grab flags on or
        // off.
        steak.SetPickup(state);
    }


    /// <summary>
    /// 불 활성화
    /// </summary>
    public void OnFireEffect()
    {
        objFireEffect.SetActive(true);
    }

    /// <summary>
    /// 불 비활성화
    /// </summary>
    public void OnHideFireEffect()
    {
        objFireEffect.SetActive(false);
    }
}
