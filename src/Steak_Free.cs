/*
 * Models a steak prop that is seasoned by particle hits, baked in a pan and sauced on a dish.
 * Child objects found in Start show salt, pepper, sauce and a particle burst. objModel holds one
 * model per Steak_State, and SetSteakState shows only the current one. In Study mode seasoning
 * follows the lesson steps and reports to GameMgr. In Free mode the result is called once both
 * seasonings are on, isTrigger is set and GetSuccess holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class Steak_Free : ThrowObject
{
    private GameObject objParticleEffect;
    [SerializeField]
    private GameObject objNextEffect2;
    public bool isTrigger = false;
    public bool isSalt = false;
    public bool isPepper = false;
    bool isSauce = false;
    bool isInThePan = false;
    bool isInTheDish = false;
    private const float BURN_TIME = 6f;
    [SerializeField]
    private GameObject objSmoke;

    [SerializeField]
    private GameObject[] objModel;
    public GameObject objPepper;
    public GameObject objSalt;
    private GameObject objSauce;
    public Steak_State nCurBakeState;
    public float fBakeTime = 0f;

    private GameMgr gameMgr;

    public override void Start()
    {
        base.Start();
        // Transform.Find matches direct children by exact name. If a child is missing, reading
        // .gameObject here throws.
        objPepper = gameObject.transform.Find("objPepper").gameObject;
        objSalt = gameObject.transform.Find("objSalt").gameObject;
        objSauce = gameObject.transform.Find("objSauce").gameObject;
        objParticleEffect = gameObject.transform.Find("ParticleEffect").gameObject;
        gameMgr = GameMgr.GetInstance();
    }

    public override bool GetSuccess()
    {
        // Success needs the Boil state with salt and pepper both shown. Sauce is not checked.
        if (nCurBakeState == Steak_State.Boil && objSalt.activeSelf && objPepper.activeSelf)
            return true;
        return false;
    }

    public void SetInThePan(bool state)
    {
        isInThePan = state;
        // In Study mode, any call finishes the current step event and shows smoke, whether state
        // is true or false.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            FinishEvent();
            objSmoke.SetActive(true);
        }
    }

    public void SetInTheDish(bool state)
    {
        isInTheDish = state;
    }

    private void InitDraw()
    {
        for(int i = 0; i < objModel.Length; i++)
        {
            objModel[i].SetActive(false);
        }
    }

    private void Draw()
    {
        // The enum value is used as the index, so objModel must be ordered like Steak_State.
        objModel[(int)nCurBakeState].SetActive(true);
    }

    public void SetSteakState(Steak_State state)
    {
        nCurBakeState = state;
        InitDraw();
        Draw();
    }

    void Update()
    {
        // Baking advances only when gamemode is 1 or more, the steak is in the pan and GameMgr
        // reports the "Pan" gas range on. After one second of this, the bake sound and smoke start
        // once, and the active smoke object stops them from repeating.
        if (VRConfig.gamemode >= 1)
        {
            if (isInThePan && gameMgr.IsGasrange("Pan"))
            {
                fBakeTime += Time.deltaTime;
                if (fBakeTime > 1f)
                {
                    if (!objSmoke.activeSelf)
                    {
                        GameMgr.GetInstance().PlayBake(true);
                        objSmoke.SetActive(true);
                    }
                }
            }
        }
    }

    public void Add_Sauce()
    {
        // Sauce needs a bake state above the first one, no sauce yet and the steak on a dish. The
        // result goes to the parent's ThrowObject, so the steak must be parented to one.
        if ((int)nCurBakeState > 0 && (!objSauce.activeSelf && isInTheDish))
        {
            objSauce.SetActive(true);
            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
            objParticleEffect.SetActive(true);
            Invoke("CloseParticleEffect", 1f);
            gameObject.transform.parent.GetComponent<ThrowObject>().SetSuccess(GetSuccess());
        }
    }

    public void ShowParticle()
    {
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
        objParticleEffect.SetActive(true);
        Invoke("CloseParticleEffect", 1f);
    }

    public void CloseParticleEffect()
    {
        objParticleEffect.SetActive(false);
    }

    public void ShowBake()
    {
        gameMgr.nCurStepNo = (int)GameMgr.Concept6.Bake;
        gameMgr.ShowHint();
    }


    

    void OnParticleCollision(GameObject other)
    {


        // Seasoning arrives as particle collisions from objects tagged "Prop", told apart by
        // "Pepper" or "Salt" in their names. The isPepper and isSalt flags let each one apply only
        // once.
        if (other.gameObject.tag.Equals("Prop"))
        {
            if(other.name.Contains("Pepper"))
            {
                if (!isPepper)
                {
                    // In Study mode on the steak theme, pepper counts only at step 6. An early hit
                    // returns before the flag is set, so pepper can still apply later.
                    if(VRConfig.gamemode == VRConfig.Gamemode.Study && GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak && gameMgr.nCurStepNo != 6)
                    {
                        return;
                    }
                    isPepper = true;
                    if (objPepper != null)
                    {
                        objPepper.SetActive(true);
                    }

                    if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                    {
                        gameMgr.SuccessPlay();
                        other.gameObject.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                        HideEffect();
                    }
                    else
                    {
                        if (VRConfig.gamemode == VRConfig.Gamemode.Free)
                        {
                            // In Free mode the result fires from whichever seasoning lands second,
                            // and only if isTrigger is set and GetSuccess is true at that moment.
                            if (isSalt && isTrigger)
                            {
                                if (GetSuccess()) GameMgr.GetInstance().Result();
                            }
                        }
                    }


                }
            }
            else if (other.name.Contains("Salt"))
            {
                if(!isSalt)
                {
                    // Salt uses the same Study-mode gate as pepper, here at step 7.
                    if(VRConfig.gamemode == VRConfig.Gamemode.Study && GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak && gameMgr.nCurStepNo != 7)
                    {
                        return;
                    }
                    isSalt = true;
                    if (objSalt != null)
                    {
                        objSalt.SetActive(true);
                    }

                    if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                    {
                        gameMgr.Success();
                        if (objNextEffect2 != null)
                            objNextEffect = objNextEffect2;
                        Invoke("ShowBake", gameMgr.Get_Success_Length());
                        other.gameObject.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                        HideEffect();
                    }
                    else
                    {
                        if (VRConfig.gamemode == VRConfig.Gamemode.Free)
                        {
                            if (isPepper && isTrigger)
                            {
                                if (GetSuccess()) GameMgr.GetInstance().Result();
                            }
                        }
                    }
                }
            }
        }
    }

    public override void Reposit()
    {
        base.Reposit();
    }

    private IEnumerator PlayRestart()
    {
        // Reports a failure, waits 2 seconds, destroys this steak and restarts the theme.
        GameMgr.GetInstance().Fail();
        yield return new WaitForSeconds(2f);
        if (gameObject != null)
        {
            Destroy(gameObject);
            isReposit = false;
        }
        GameMgr.GetInstance().RestartThema();
    }

    public override void EarnComponent()
    {
        // These flags detach the steak from any other hand, parent it to the grabbing hand, move
        // it by velocity and make it kinematic while held. The interactable and the rigidbody
        // physics are then switched back on.
        throwable.attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand |
                    Hand.AttachmentFlags.ParentToHand |
                    Hand.AttachmentFlags.VelocityMovement |
                    Hand.AttachmentFlags.TurnOnKinematic;
        interactable.enabled = true;
        rigid.isKinematic = false;
    }
}
