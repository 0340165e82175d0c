/*
 * Turns a blender on or off each time its dial is grabbed. OnPickHand, or handleSwitch without a
 * hand, does one of two things. If the blender is off, it starts the blade and the mixer sound and
 * sets the dial to its on pose. If it is on, it queues Switch_Off, which reverses all that and
 * gives the cup back. While is_mixing is true, a grab on a running dial does nothing; the fruit
 * triggers clear it when mixing ends. ReleaseComponent and EarnComponent take grabbing away and
 * give it back.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class blender_switch : ThrowObject {
    Vector3 handRot = Vector3.zero;
    Hand hand;
    float start_rotate;
    bool isHandAttach;
    Collider coll;
    float outAngle;
    [SerializeField]
    float minAngle;
    [SerializeField]
    float maxAngle;
    [SerializeField]
    blender_blade blade;
    [SerializeField]
    blender_cup cup;
    bool is_switch_on;
    public bool is_mixing;
    public GameObject objDialArrowEffect;

    /// <summary>
    /// Caches the collider that ReleaseComponent and EarnComponent toggle, and looks up the dial
    /// effect one second after start.
    /// </summary>
    public override void Start(){
        base.Start();
        coll = this.GetComponent<Collider>();
        outAngle = this.transform.localEulerAngles.z;
        Invoke("Set_Effect" , 1f);
    }
    /// <summary>
    /// The parent must have a child named Effect_dial; otherwise Find returns null and the
    /// .gameObject access throws.
    /// </summary>
    void Set_Effect(){
        objEffect = this.gameObject.transform.parent.Find("Effect_dial").gameObject;
    }
    public override void ReleaseComponent()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test){
            objDialArrowEffect.SetActive(false);
        }
        // The collider goes off after the base release, so the dial can't be touched again until
        // EarnComponent runs.
        base.ReleaseComponent();
		coll.enabled = false;
    }
	public override void EarnComponent()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test){
            objDialArrowEffect.SetActive(true);
        }
        // Undoes ReleaseComponent: kinematic attachment, the interactable and the collider all
        // come back on.
        throwable.attachmentFlags = Hand.AttachmentFlags.TurnOnKinematic;
        interactable.enabled = true;
        coll.enabled = true;
    }
    /// <summary>
    /// Each grab acts as a press. An off dial turns on at once; an on dial that isn't mixing turns
    /// off half a second later.
    /// </summary>
    public override void OnPickHand(Hand hand) {
		this.hand = hand;
        isHandAttach = true;

        // Study mode acts only in the two juice themes and returns before the shared path below,
        // so here the cup is never touched.
        if(VRConfig.gamemode == VRConfig.Gamemode.Study){        
            if( GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice ){
                if( is_switch_on ){
                    if(!is_mixing){
                        GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
                        Invoke("Switch_Off" , 0.5f);
                    }
                } else {
                    blade.Switch_On();
                    FinishEvent();
                    GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
                    GameMgr.GetInstance().PlayMixer();
                    // Euler (-5, 0, 100) is the on pose; Switch_Off sets z back to 0.
                    Vector3 euler = new Vector3(-5f , 0f , 100f);
                    transform.localRotation = Quaternion.Euler(euler);
                    is_switch_on = true;
                }
                // Classroom clients send the dial state as 1 for on and 0 for off.
                if(!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                    GameMgr.GetInstance().SendSwitch(1 , is_switch_on == true ? 1 : 0);
                }
            }
            return;
        }

        if(is_switch_on){
            if(!is_mixing){
                // Cancelling first leaves at most one queued Switch_Off, including one queued by
                // Auto_Switch_Off.
                CancelInvoke("Switch_Off");
                GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
                Invoke("Switch_Off" , 0.5f);
                // The cup is given back here, and again when Switch_Off runs.
                cup.EarnComponent();
            }
        } else {
            CancelInvoke("Switch_Off");
            blade.Switch_On();
            GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
            GameMgr.GetInstance().PlayMixer();
            Vector3 euler = new Vector3(-5f , 0f , 100f);
            transform.localRotation = Quaternion.Euler(euler);
            is_switch_on = true;
            cup.TurnOn_Switch();
        }
        if(!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
            GameMgr.GetInstance().SendSwitch(1 , is_switch_on == true ? 1 : 0);
        }
    }
    public void Auto_Switch_Off(){
        Invoke("Switch_Off" , 3f);
    }
    /// <summary>
    /// Does nothing when already off, so late or repeated invokes have no effect. In Study mode,
    /// switching off at step 4 counts as that step's success.
    /// </summary>
    public void Switch_Off(){
        if(is_switch_on){
            cup.EarnComponent();
            is_switch_on = false;
            blade.Switch_Off();
            GameMgr.GetInstance().StopMixer();
            Vector3 euler = new Vector3(-5f , 0f , 0f);
            transform.localRotation = Quaternion.Euler(euler);
            if(VRConfig.gamemode == VRConfig.Gamemode.Study){
                if(GameMgr.GetInstance().nCurStepNo == 4 ){
                    GameMgr.GetInstance().SuccessPlay();
                }
            }
        }

    }
    public override void OnDetachHand(Hand hand) {
		this.hand = null;
        isHandAttach = false;
    }

    /// <summary>
    /// Same toggle as the Study branch of OnPickHand, but with no hand and no state sent. Here,
    /// turning on at step 4 reports success and finishes the event.
    /// </summary>
    public void handleSwitch()
    {
        if( GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice ){
            if( is_switch_on ){
                if(!is_mixing){
                    GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
                    Invoke("Switch_Off" , 0.5f);
                }
            } else {
                blade.Switch_On();
                GameMgr.GetInstance().PlayEffect(SoundEffect.Button);
                GameMgr.GetInstance().PlayMixer();
                Vector3 euler = new Vector3(-5f , 0f , 100f);
                transform.localRotation = Quaternion.Euler(euler);
                is_switch_on = true;

                if(GameMgr.GetInstance().nCurStepNo == 4 ){
                    GameMgr.GetInstance().SuccessPlay();
                    FinishEvent();
                }
            }   
        }
    }
}
