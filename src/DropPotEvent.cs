/*
 * Runs the pot through a cycle. Water fills by growing objWater's y scale, then boils, then cooks
 * the noodles while a gauge counts down, then loses a quarter of its height per ladle portion
 * taken out. nMoveCnt holds the portions left and links the trigger handlers to the drain in
 * Update. In game modes 1 and above, boiling needs GameMgr.IsGasrange("Pot"), and an emptied pot
 * resets and refills.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropPotEvent : DropEvent {

    public enum WaterState {
        Water,
        Ramen_Water
    }
    [SerializeField] private RamenSet     objRamen;
    [SerializeField] private GameObject   objWater;
    public MeshRenderer meshWater;
    public Material[]	matArrWater;
    [SerializeField] private BubbleEvent  bubEffect;
    [SerializeField] private GameObject   objFireEffect;
    [SerializeField] private Image        img;

    /// <summary>
    /// Starts true so filling begins on the first frame. It is cleared after FILL_WATER_TIME and
    /// set again only by the free-mode reset.
    /// </summary>
    private bool          isFillWater = true;
    private bool          isWater;
    private bool          isBoil;
    private bool          isInTheNoodle;
    private const float   FILL_WATER_TIME = 3.0f;
    private float         fBoilWaterTime;
    private float         fFillWaterTime;
    private bool          isInTheLadle;
    [SerializeField] private int 			MAX_TIME;
    [SerializeField] private GameObject   objNoodle;
    [SerializeField] private GameObject   objLadle;
    /// <summary>
    /// Portions left: 3 when noodles go in or the fill timer ends, less one per ladle. The drain
    /// lowers the water to nMoveCnt * 0.25 of full height.
    /// </summary>
    private int           nMoveCnt;
    private float 		  curTime;
    private bool          isCook;
    private bool          isCooked;

    /// <summary>
    /// curTime counts down from MAX_TIME, so the gauge fills from empty over the cook time.
    /// </summary>
    public void DrawGauge() {
        Debug.Log("Call DrawGauge");
        curTime = MAX_TIME;
        img.gameObject.SetActive(true);
    }

    public void CallEvent() {
        img.gameObject.SetActive(false);
        curTime = 0;
        img.fillAmount = curTime;
        isCooked = true;
    }

    void Update() {
        if (isFillWater) {
            fFillWaterTime += Time.deltaTime;
            // At 3 s the fill phase ends with three portions set; water not yet at full scale then
            // stops growing.
            if (fFillWaterTime >= FILL_WATER_TIME) {
                nMoveCnt = 3;
                isFillWater = false;
            }
        }
        if (!isWater && isFillWater) {
            if (objWater.transform.localScale.y < 1.0f) {
                Vector3 scale = objWater.transform.transform.localScale;
                // Grows one unit per second, so from a y scale of 0 the pot is full after about 1
                // s, inside the 3 s window.
                scale.y += Time.deltaTime;
                if(scale.y >= 1.0f) {
                    isWater = true;
                    fBoilWaterTime = 0.0f;
                    scale.y = 1.0f;
                }
                objWater.transform.transform.localScale = scale;
            }
        }

        if(VRConfig.gamemode >= 1) {
            if (GameMgr.GetInstance().IsGasrange("Pot") && !isCooked) {
                if (isWater && !isBoil) {
                    fBoilWaterTime += Time.deltaTime;
                    // Boiling starts after more than 1 s of heat with the water at full height.
                    if (fBoilWaterTime > 1.0f && !bubEffect.gameObject.activeSelf) {
                        isBoil = true;
                        GameMgr.GetInstance().PlayBubble(true);
                        OnBubbleEffect();
                    }
                }
                if (isWater && isBoil) {
                    // isCook stays set until the reset, so the gauge starts only once per batch.
                    if(!isCook && isInTheNoodle) {
                        isCook = true;
                        DrawGauge();
                    }
                    if (img.gameObject.activeSelf) {
                        curTime -= Time.deltaTime;
                        // The bar starts at 0 and reaches 1 at zero. MAX_TIME 0 gives a division
                        // by zero.
                        img.fillAmount = (MAX_TIME - curTime) / MAX_TIME;
                        if (curTime <= 0.0f) {
                            CallEvent();
                        }
                    }
                }
            }

            if (isCooked && isWater && nMoveCnt < 3) {
                // Drains while the height exceeds nMoveCnt * 0.25, checked before subtracting, so
                // it may stop one frame's step lower. After the first portion (nMoveCnt 2) the
                // water falls from 1.0 to about 0.5, and after the last portion it falls to 0.
                if (objWater.transform.localScale.y > (nMoveCnt * 0.25f)) {
                    Vector3 scale = objWater.transform.transform.localScale;
                    scale.y -= Time.deltaTime;
                    if (scale.y <= 0.0f) {                       
                        // An empty pot in free play clears every cooking flag, and isFillWater
                        // restarts the fill so a new batch can be cooked. isInTheLadle is left as
                        // it was.
                        isWater = false;
                        isBoil = false;
                        isFillWater = true;
                        isCook = false;
                        isCooked = false;
                        isInTheNoodle = false;
                        objRamen.InitProp_Free();
                        fFillWaterTime = 0.0f;
                        GameMgr.GetInstance().PlayBubble(false);
                        OnHide_Bubble();
                    }
                    objWater.transform.transform.localScale = scale;
                }
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Study) {
            // Reached only when gamemode is below 1. No timer sets isBoil here, so cooking waits
            // for OnBubbleEffect, for example through CookRamen.ShowBubbleEffect.
            if (!isCooked && isWater && isBoil) {
                if (!isCook && isInTheNoodle) {
                    isCook = true;
                    DrawGauge();
                }
                if (img.gameObject.activeSelf) {
                    curTime -= Time.deltaTime;
                    // Same formula as above: with MAX_TIME 5, after 2 s curTime is 3 and the bar
                    // shows (5 - 3) / 5 = 0.4.
                    img.fillAmount = (MAX_TIME - curTime) / MAX_TIME;
                    if (curTime <= 0.0f) {
                        CallEvent();
                    }
                }
            }

            if (isCooked && isWater && nMoveCnt < 3) {
                if (objWater.transform.localScale.y > (nMoveCnt * 0.25f)) {
                    Vector3 scale = objWater.transform.transform.localScale;
                    scale.y -= Time.deltaTime;
                    if (scale.y <= 0.0f) {
                        // Unlike the free-mode reset, this leaves isCooked set, so the gauge
                        // cannot start again.
                        isInTheNoodle = false;
                        isWater = false;
                        objRamen.InitProp_Free();
                        GameMgr.GetInstance().PlayBubble(false);
                        OnHide_Bubble();
                    }
                    objWater.transform.transform.localScale = scale;
                }
            }
        }
    }

    public void OnBubbleEffect() {
        // Sets isBoil directly, which is the only way boiling starts in the Study branch.
        isBoil = true;
        bubEffect.gameObject.SetActive(true);
        bubEffect.ShowDualEffect();
    }

    public void OnHideBubbleEffect() {
        bubEffect.HideBubble();
    }

    public void OnHide_Bubble() {
        bubEffect.Init();
        bubEffect.gameObject.SetActive(false);
    }

    public void OnFireEffect() {
        objFireEffect.SetActive(true);
    }

    public void OnHideFireEffect() {
        objFireEffect.SetActive(false);
    }

    /// <summary>
    /// Empty override; the pot reacts only to trigger enter and exit.
    /// </summary>
    public override void OnCollisionEnter(Collision collision) {
    }

    private void OnTriggerExit(Collider other) {
        if(VRConfig.gamemode >= 1) {
            // A portion is counted when a filled ladle leaves the pot. isInTheLadle keeps one dip
            // from counting twice, and OnTriggerEnter clears it when an empty ladle comes back in.
            if (isWater && nMoveCnt > 0) {
                if (other.gameObject.name.Contains("Ladle")) {
                    RamenLadleEvent ladle = other.gameObject.GetComponent<RamenLadleEvent>();
                    if (ladle != null) {
                        if (ladle.GetInTheContents() && !isInTheLadle) {
                            Debug.Log("here.. ladle");
                            isInTheLadle = true;
                            nMoveCnt--;
                        }
                        else {
                            Debug.Log("no ladle");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies a noodle drop without a trigger: destroys the objNoodle prop, sets three portions
    /// and shows the full contents.
    /// </summary>
    public void OnServer_Noodle() {
        Destroy(objNoodle);
        nMoveCnt = 3;
        isInTheNoodle = true;
        objRamen.AddProp_Free(RamenSet.RamenContents.Full);
        HideEffect();
    }

    public void OnServer_Ladle() {
        // Unlike the trigger paths, this checks neither the water, the cook state nor nMoveCnt, so
        // callers must send it only while a portion remains.
        nMoveCnt--;
        isInTheLadle = true;
        objLadle.gameObject.SendMessage("InThePotEvent", SendMessageOptions.DontRequireReceiver);
    }

    private void OnTriggerEnter(Collider other) {
        if (VRConfig.gamemode >= 1) {
            if (isWater) {
                // Name tests are case-sensitive: noodles must contain lowercase "noodle" and
                // ladles must contain "Ladle".
                if (!isInTheNoodle && other.gameObject.name.Contains("noodle")) {
                    nMoveCnt = 3;
                    isInTheNoodle = true;
                    Destroy(other.gameObject);
                    objRamen.AddProp_Free(RamenSet.RamenContents.Full);
                }
                else if (isBoil && isInTheNoodle && isCooked && other.gameObject.name.Contains("Ladle")) {
                    RamenLadleEvent ladle = other.gameObject.GetComponent<RamenLadleEvent>();
                    // Only an empty ladle is filled, and only while portions remain; the count
                    // drops on exit, not here.
                    if(ladle != null && !ladle.GetInTheContents() && nMoveCnt != 0) {
                        isInTheLadle = false;
                        other.gameObject.SendMessage("InThePotEvent", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Study) {
            if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Ramen) {
                return;
            }
            if (!isInTheNoodle && other.gameObject.name.Contains("noodle")) {
                if (GameMgr.GetInstance().nCurStepNo != (int)Cook_Ramen.Cook_Noodles) {
                    // Noodles dropped in at the wrong step are sent back through Reposit.
                    other.transform.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
                }
                else {
                    if (!GameMgr.GetInstance().isEventExplain) {
                        nMoveCnt = 3;
                        isInTheNoodle = true;
                        // Destroy is deferred to the end of the frame, so other.gameObject.name
                        // can still be read further down.
                        Destroy(other.gameObject);
                        objRamen.AddProp_Free(RamenSet.RamenContents.Full);
                        HideEffect();
                        GameMgr.GetInstance().SuccessPlay();
                        if (VRConfig.isServer)
                        {
                            if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                            {
                                // Requires a scene object named ClassServer that carries a
                                // ClassServer component.
                                GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                            }
                        }
                        if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                        {
                            GameMgr.GetInstance().SendSwitch((int)RecvProtocol.Protocol_Server_Sound, 0);
                        }
                    }
                }
            }
            else if (isBoil && isInTheNoodle && isCooked && other.gameObject.name.Contains("Ladle")) {
                RamenLadleEvent ladle = other.gameObject.GetComponent<RamenLadleEvent>();
                if (ladle != null && !ladle.GetInTheContents() && nMoveCnt != 0) {
                    // Study counts the portion on entry rather than on exit.
                    nMoveCnt--;
                    isInTheLadle = true;
                    other.gameObject.SendMessage("InThePotEvent", SendMessageOptions.DontRequireReceiver);
                    if(VRConfig.playmode == VRConfig.Playmode.Classroom)
                    {
                        GameMgr.GetInstance().SendSwitch((int)RecvProtocol.Protocol_Server_Position, 0);
                    }
                }
            }
        }
    }
}
