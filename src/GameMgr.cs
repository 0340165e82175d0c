/*
 * Runs a VR cooking lesson as a scene-wide singleton: it tracks the current lesson in nCurThemaNo
 * and the step in nCurStepNo, judges each grab against the object that step requires, counts
 * successes and failures, and forwards sounds to soundMgr and, on networked clients, hand events
 * to networkMgr. A grab reported to PickUp asks GetRequireObject for the expected name, then
 * either calls FailPlay or calls CheckPickUp, which messages the object to advance or hide its
 * effect. Update shows one hint per step until ShowHint re-arms it. Scene changes destroy the
 * "Cook" object, rebuild it with SpawnCook and bind nCurThema through Init_Food_ingredients, with
 * Invoke delays keeping the spawn ahead of the binding. GameLoop is a separate guest coroutine
 * that seats up to three guests, ticking every 0.01 s until lives or time run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Valve.VR;
using Valve.VR.InteractionSystem;

/// <summary>
/// Lives on the scene object named GameManager, which GetInstance looks up on first use.
/// </summary>
public class GameMgr : MonoBehaviour
{
	/// <summary>
	/// Both controller hands; the result, restart and menu paths detach whatever each hand holds
	/// before the kitchen is destroyed.
	/// </summary>
	[SerializeField]
	public Hand[] hands;
	/// <summary>
	/// Cached by GetInstance; stays null until the first call finds the GameManager object.
	/// </summary>
	static GameMgr instance = null;
    public delegate int GetStepNo();
    public delegate int GetThemaNo();
    // The juice lessons by fruit, as the blender compares them with the current theme.
    public const ThemaInfo TOMATO = ThemaInfo.Cook_Tomato_Juice;
    public const ThemaInfo PINEAPPLE = ThemaInfo.Cook_Pineapple_Juice;
    // Steak lesson steps named in code: Bake is the step the lesson reaches once the steak is baked.
    public enum Concept6 { Bake = 8 }

    [HideInInspector]
	public UI_CafeUpgrade ui_upgrade;
	[SerializeField]
	GameObject objReady;
	[SerializeField]
	Animator aniReady;
	/// <summary>
	/// Shown by ShowBoomEffect and hidden again 0.5 s later by BoomEffect.
	/// </summary>
	public GameObject objBoom;
    public DishManager dishmanager;
    public GameObject objCommonNextEffect;
	public Transform transParentGuest;
	public GameObject transParentTray;
	/// <summary>
	/// Indexed by ShowBell; each element needs a meshRender whose material has a _Color property.
	/// </summary>
	public Bell[] bell;
	public GameObject	objTrayIn;
	bool isUseTray;
	public bool isResult;
	/// <summary>
	/// Burner flags per vessel, written by SetGasrange and read by IsGasrange; ResultToMain and
	/// CheatThema clear both.
	/// </summary>
	bool isGas_Pan;
	bool isGas_Pot;
	/// <summary>
	/// Open orders: SetOrder adds one, and GameLoop spends one for each guest it spawns after the
	/// first.
	/// </summary>
	public  int	nOrderCnt;
	/// <summary>
	/// Passed to ShowRankUI when GameLoop ends.
	/// </summary>
	public	int nEarnCoin;
	/// <summary>
	/// Start sets 100; Result recomputes it from the failure count.
	/// </summary>
	public	int nGameScore;
    [SerializeField]
    private Game_Player player;
	[SerializeField]
	private GameObject		prefabGuest;
	[SerializeField]
	private SoundMgr		soundMgr;
	private VRSceneManager	networkMgr;

	[SerializeField]
	private GameObject		objDish;
	[SerializeField]
	private GameObject		objSandwich;
	[SerializeField]
	private GameObject		objThema;
	/// <summary>
	/// Last object grabbed through PickUp; DetachFromHand clears it, and the scene resets destroy
	/// it if it is still set.
	/// </summary>
	private GameObject curAttchObj;
	/// <summary>
	/// Also set on each PickUp; GetMoveObjStatus reports whether one is held.
	/// </summary>
	private GameObject moveObj;
	/// <summary>
	/// True until GameLoop spawns its first guest, which waits only 3 s per GetWaitTime.
	/// </summary>
	private bool	isFirst = true;
	private int 	TIMEOUT = 10;
	private int 	TIME_SPAWN = 20;
    /// <summary>
    /// Up to three seats; an entry becomes null when its guest exits, and a later spawn reuses the
    /// first null slot.
    /// </summary>
    private List<Guest> lstGuest = new List<Guest>();
	/// <summary>
	/// Mirrors lstGuest by seat index; GameLoop writes both together.
	/// </summary>
	public Guest[] nChairGuestIdx = new Guest[3];
	/// <summary>
	/// Lesson manager bound by Init_Food_ingredients; Update and the steak and ramen helpers cast
	/// it to the concrete manager of the current lesson, so it must be bound to the right lesson
	/// before they run or the cast throws.
	/// </summary>
	public ThemaMgr nCurThema;
	/// <summary>
	/// Set when Update handles a step's hint so it runs once; ShowHint resets it so the next frame
	/// handles the current step again.
	/// </summary>
	private bool isPlayingHint;
	/// <summary>
	/// Set by Success and SuccessPlay; while true, FailPlay and DetachFromHand do nothing.
	/// </summary>
	public bool isEventExplain = false;
	/// <summary>
	/// Lesson number, read as a ThemaInfo value; -1 until a lesson is chosen.
	/// </summary>
	public int		nCurThemaNo = -1;
	/// <summary>
	/// Step within the lesson; the hint, pickup, release and require-object switches all key on it.
	/// </summary>
	public int		nCurStepNo = -1;
	public int nCurNetworkStepNo = -1;
	public int nCurNetworkStepTry = 0;
	/// <summary>
	/// Tallies for the lesson; Result scores 100 minus 3 per failure, and networked clients send
	/// both counts with each change.
	/// </summary>
	public int nResult_Success = 0;
	public int nResult_Failed = 0;
	/// <summary>
	/// Name of the enum value whose hint Update last showed; cleared by ShowHint and read through
	/// GetHintName.
	/// </summary>
	public string sHintName = string.Empty;

	/// <summary>
	/// FailPlay counts at most one failure per FAIL_DELAY_TIME seconds: it loads fFailDelay with 5
	/// and sets isFailDelay, and Update counts the delay down by frame time.
	/// </summary>
	private const int FAIL_DELAY_TIME = 5;
	private float fFailDelay = 0;
	private bool isFailDelay = false;

	private const int nMaxSlice = 4;
	private const int nMaxStore = 6;
	private int nTomatoStoreCount = 0;
	private int nTomatoSliceCount = 0;
	private bool isTomatoSlice;
	private bool isAttachTongs;
	/// <summary>
	/// What the left hand holds during ramen steps 7 and 8; CheckPickUp sets it, and DetachFromHand
	/// clears it when it was a Bowl or Ladle.
	/// </summary>
	private GameObject objAttchLeft;
	/// <summary>
	/// Right-hand counterpart of objAttchLeft, kept by the same rules.
	/// </summary>
	private GameObject objAttchRight;
    private int[] nTomatoInfo = new int[2];
    public Dictionary<int, GameObject> in_tray_object = new Dictionary<int, GameObject>();
    /// <summary>
    /// False for 2 s after each SpawnCook, so PlayEffect2 plays nothing during that time.
    /// </summary>
    private bool Can_PlayEffect2;

	[SerializeField]
	private UI_TouchEvent		uiMgr;
	/// <summary>
	/// Fetched from this object and enabled by GameLoop.
	/// </summary>
	private Guest_Manager guestManager;
    [SerializeField]
	private UnityEngine.UI.Image imgPot;
    private float curTime;
    /// <summary>
    /// Free-study countdown in seconds; set through CurrentLimitTimer so txtTimer follows.
    /// </summary>
    private float curLimitTimer = 300f;
    private const int MAX_GAUGE_TIME = 3;
	public UnityEngine.UI.Text txtTimer;
	private float curTimer;
	[SerializeField]
    private GameObject objStudyUI;

	/// <summary>
	/// Set from the focus and pause callbacks; a resume is recognised only while this is true.
	/// </summary>
	public bool isPause = false;
	public GameObject objPauseUI;

	/// <summary>
	/// Null on the server, because Start returns before looking it up.
	/// </summary>
	public VRSceneManager GetNetworkMgr()
    {
		return networkMgr;
    }

    public Game_Player GetPlayer()
    {
        return player;
    }

    /// <summary>
    /// Requires an active object named GameManager in the scene on the first call, since
    /// GameObject.Find skips inactive objects.
    /// </summary>
    public static GameMgr GetInstance()
	{
        if (instance == null)
        {
            instance = GameObject.Find("GameManager").GetComponent<GameMgr>();
        }

		return instance;
	}

	/// <summary>
	/// On the server Start returns at once, so networkMgr and ui_upgrade stay null there and the
	/// score starts at its field default.
	/// </summary>
	void Start()
	{
		if(VRConfig.isServer) return;
		networkMgr = GameObject.Find("Player_Canvas/UI").GetComponent<VRSceneManager>();
		ui_upgrade = GameObject.Find("CafeUpgrade").GetComponent<UI_CafeUpgrade>();
		if(networkMgr == null) Debug.Log("Error: networkMgr is null");
		soundMgr.LoadEffect((ThemaInfo)nCurThemaNo, 0);

		nGameScore = 100;

	}
    /// <summary>
    /// Regaining focus while paused counts as a resume. In network thema or free-study mode it tells
    /// the server to switch VR back on. Any other change sets isPause to the loss of focus.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if(isPause == true && focus == true)
        {
			Debug.Log("Call Resume");
			isPause = !focus;
			if(VRConfig.gamemode == (int)GameMode.THEMA || VRConfig.gamemode == (int)GameMode.FREESTUDY)
			{
				if(VRConfig.isServer == false && VRConfig.playmode == (int)PlayMode.NETWORK)
				{
					GetInstance().SendSwitch((int)GameSwitchEvent.SWITCH_VR_AGAIN, 0);
				}
			}
        }
        else
        {
			Debug.Log("Call Pause");
			isPause = !focus;
        }
        
    }
    /// <summary>
    /// Same resume rule as OnApplicationFocus with the flag inverted: un-pausing while isPause is
    /// set resumes and, on a networked client in thema or free study, asks the server to switch VR
    /// on again; any other call just stores the pause flag.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(isPause == true && pause == false)
        {
			Debug.Log("Call Resume");
			isPause = pause;
			if(VRConfig.gamemode == (int)GameMode.THEMA || VRConfig.gamemode == (int)GameMode.FREESTUDY)
			{
				if(VRConfig.isServer == false && VRConfig.playmode == (int)PlayMode.NETWORK)
				{
					GetInstance().SendSwitch((int)GameSwitchEvent.SWITCH_VR_AGAIN, 0);
				}
			}
        }
        else
        {
			Debug.Log("Call Pause");
			isPause = pause;
        }
    }

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape)) Application.Quit();

		// While the pot gauge is visible it runs curTime down; once curTime is at or below 0, the
		// hint is re-armed and the bubble sound requested on every frame until HidePot hides the
		// gauge.
		if(imgPot.gameObject.activeSelf)
		{
			curTime -= Time.deltaTime;
			// Fill is (3 - curTime) / 3; curTime starts at 1, so the gauge goes from about 0.67 to
			// 1 over one second, e.g. curTime 0.4 gives (3 - 0.4) / 3 = 0.87.
			imgPot.fillAmount = ((MAX_GAUGE_TIME - curTime) / MAX_GAUGE_TIME);

			if(curTime <= 0)
			{
				ShowHint();
				GameMgr.GetInstance().PlayBubble(true);
			}
		}
        // Counts the fail delay down by frame time and clears the flag one frame after it reaches
        // 0, reopening FailPlay's counting.
        if (isFailDelay)
        {
            
            if (fFailDelay <= 0)
            {
                fFailDelay = 0;
                isFailDelay = false;
            }
            else
            {
                
                fFailDelay -= Time.deltaTime;
            }
        }
		// Runs only when no hint is pending and only in thema mode; each lesson branch maps the
		// step number to the object to highlight, shows its effect through the lesson manager and
		// records the hint name. Steps with no mapping still set isPlayingHint, so nothing more
		// happens until ShowHint.
		if(!isPlayingHint && VRConfig.gamemode == (int)GameMode.THEMA)
		{
		    // Pineapple
		    if(nCurThemaNo == (int)ThemaInfo.Pre_Pineapple)
		    {
		        isPlayingHint = true;
		        Pre_Pineapple obj = Pre_Pineapple.Idle;
		        StateType state = StateType.Idle;
		        switch(nCurStepNo)
		        {
		        case 2:
		            obj = Pre_Pineapple.Pineapple;
		            break;
		        case 3:
		            obj = Pre_Pineapple.Knife;
		            break;
		        }
		        // Idle means the step has no object to highlight.
		        if(!obj.Equals(Pre_Pineapple.Idle))
		        {
		            // nCurThema must be a PineappleManager in this lesson or the cast throws.
		            PineappleManager th = (PineappleManager)nCurThema;
		            if(!state.Equals(StateType.Drop))
		            {
		            	th.ShowEffect(obj, this);
		            }
		            
		            sHintName = obj.ToString();
		        }
            }
            else
            // Tomato
            if(nCurThemaNo == (int)ThemaInfo.Pre_Tomato)
            {
                isPlayingHint = true;
                Pre_Tomato obj = Pre_Tomato.Idle;
                StateType state = StateType.Idle;
                switch(nCurStepNo)
                {
                case 2:
                    obj = Pre_Tomato.Tomato;
                    break;
                case 3:
                    obj = Pre_Tomato.Knife;
                    break;
                }
                if(!obj.Equals(Pre_Tomato.Idle))
                {
                    // nCurThema must be a TomatoManager in this lesson or the cast throws.
                    TomatoManager th = (TomatoManager)nCurThema;
                    if(!state.Equals(StateType.Drop))
                    {
                        Debug.Log("Hello....");
                        th.ShowEffect(obj, this);
                    }
                    
                    sHintName = obj.ToString();
                }
            }
            else
            // Sandwitch
            if(nCurThemaNo == (int)ThemaInfo.Cook_Sandwich)
            {
                isPlayingHint = true;
                Cook_Sandwich obj = Cook_Sandwich.Idle;
                // Steps 3 and 7 both point at the bread, before and after the fillings of steps 4
                // to 6.
                switch(nCurStepNo)
                {
                case 1:
                    obj = Cook_Sandwich.Dish;
                    break;
                case 3:
                    obj = Cook_Sandwich.Bread;
                    break;
                case 4:
                    obj = Cook_Sandwich.Cabbage;
                    break;
                case 7:
                    obj = Cook_Sandwich.Bread;
                    break;
                case 6:
                    obj = Cook_Sandwich.Ham;
                    break;
                case 5:
                    obj = Cook_Sandwich.Tomato;
                    break;
                }
                if(!obj.Equals(Cook_Sandwich.Idle))
                {
                    SandwichManager th = (SandwichManager)nCurThema;
                    th.ShowEffect(obj, this);
                    sHintName = obj.ToString();
                }
            }
            else
            // Steak
            if(nCurThemaNo == (int)ThemaInfo.Cook_Steak)
            {
                isPlayingHint = true;
                Cook_Steak obj = Cook_Steak.Idle;
                // Steps 4 and 9 highlight the gas range and also call OnGetControl; step 6 also
                // starts the smoke at a 1 s interval; step 8, the Bake step of Concept6, only
                // draws the gauge and highlights nothing.
                switch(nCurStepNo)
                {
                case 1:
                    obj = Cook_Steak.Dish;
                    break;
                case 5:
                case 10:
                    obj = Cook_Steak.Steak;
                    break;
                case 4:
                case 9:
                    obj = Cook_Steak.Gasrange;
					((CookSteak)nCurThema).OnGetControl();
                    break;
                case 6:
					obj = Cook_Steak.Pepper;
					((CookSteak)nCurThema).ShowSmokeEffect_Interval(1f);
                    break;
                case 7:
                    obj = Cook_Steak.Salt;
                    break;
                case 8:
					((CookSteak)nCurThema).DrawGauge();
                    break;
                }
                if(!obj.Equals(Cook_Steak.Idle))
                {
                    CookSteak th = (CookSteak)nCurThema;
                    th.ShowEffect(obj, this);
                    sHintName = obj.ToString();
                }
            }
            else
            // Tomato 주스
            if(nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice)
            {
                isPlayingHint = true;
                Cook_Tomato_Juice obj = Cook_Tomato_Juice.Idle;
                // Juice steps 2 to 5 highlight glass, fruit, switch and blender in turn; here
                // nCurThema is used without a cast, so any ThemaMgr works.
                switch(nCurStepNo)
                {
                case 2:
                    obj = Cook_Tomato_Juice.glass;
                    break;
                case 3:
                    obj = Cook_Tomato_Juice.Tomato;
                    break;
                case 4:
                    obj = Cook_Tomato_Juice.Switch;
                    break;
                case 5:
                	obj = Cook_Tomato_Juice.Blender;
                    break;
                }
                if(!obj.Equals(Cook_Tomato_Juice.Idle))
                {
                    nCurThema.ShowEffect(obj, this);
                    sHintName = obj.ToString();
                }
            }
            else
            // Pineapple 주스
            if(nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice)
            {
                isPlayingHint = true;
                Cook_Pineapple_Juice obj = Cook_Pineapple_Juice.Idle;
                switch(nCurStepNo)
                {
                case 2:
                    obj = Cook_Pineapple_Juice.glass;
                    break;
                case 3:
                    obj = Cook_Pineapple_Juice.Pineapple;
                    break;
                case 4:
                    obj = Cook_Pineapple_Juice.Switch;
                    break;
                case 5:
                	obj = Cook_Pineapple_Juice.Blender;
                    break;
                }
                if(!obj.Equals(Cook_Pineapple_Juice.Idle))
                {
                    nCurThema.ShowEffect(obj, this);
                    sHintName = obj.ToString();
                }
            }
            else
            // Ramen
            if(nCurThemaNo == (int)ThemaInfo.Cook_Ramen)
            {
                isPlayingHint = true;
                Cook_Ramen obj = Cook_Ramen.Idle;
                // Steps 3 and 6 highlight the gas range; step 4 hides the pot gauge before the
                // noodle hint; step 7 shows the dual effect only; step 8 depends on what the hands
                // hold.
                switch(nCurStepNo)
                {
                case 3:
                case 6:
                    obj = Cook_Ramen.Gasrange;
					((CookRamen)nCurThema).OnGetControl();
                    break;
                case 4:
                    HidePot();
                    ((CookRamen)nCurThema).ShowBubbleEffect();
                    obj = Cook_Ramen.Noodle;
                    break;
                case 7:
                    ((CookRamen)nCurThema).ShowDualEffect();
                    break;
                case 8:
                    // In step 8, if a hand holds a Ladle the ladle shows its own next effect,
                    // toward the bowl when it already has contents; if a hand holds something else
                    // the Ladle is highlighted; if both hands are empty nothing is highlighted.
                    // With a ladle in each hand the right one wins.
                    if(objAttchLeft != null || objAttchRight != null)
                    {
                        GameObject heldLadle = null;
                        if(objAttchLeft != null && objAttchLeft.name.Contains("Ladle")) heldLadle = objAttchLeft;
                        if(objAttchRight != null && objAttchRight.name.Contains("Ladle")) heldLadle = objAttchRight;
                        if(heldLadle != null)
                        {
                            RamenLadleEvent le = heldLadle.GetComponent<RamenLadleEvent>();
                            if(le.GetInTheContents()) le.NextEffect_Bowl();
                            else le.NextEffect();
                        }
                        else
                        {
                            obj = Cook_Ramen.Ladle;
                        }
                    }
                    break;

                }
                if(!obj.Equals(Cook_Ramen.Idle))
                {
                    CookRamen th = (CookRamen)nCurThema;
                    th.ShowEffect(obj);
                    sHintName = obj.ToString();
                }
            }
		}
    }
	/// <summary>
	/// Counts one order; GameLoop spends it on the next spawn.
	/// </summary>
	public void SetOrder(int nChairIndex)
	{
		nOrderCnt++;
	}
	/// <summary>
	/// Fades the bell material's alpha from 0 to 1, one step a frame.
	/// </summary>
	public IEnumerator ShowBell(int index)
	{
		Color alpha;
		alpha = bell[index].meshRender.material.GetColor("_Color");
		// Starting at alpha 0 before activation keeps the bell from appearing at full opacity on
		// its first frame.
		alpha.a = 0f;
		bell[index].meshRender.material.SetColor("_Color", alpha);
		bell[index].gameObject.SetActive(true);
        do
        {
			// Alpha rises by the frame time, so the fade lasts about one second whatever the frame
			// rate.
			alpha.a += Time.deltaTime;
			bell[index].meshRender.material.SetColor("_Color", alpha);
			yield return null;
        } while (alpha.a < 1f);

        yield return null;
	}
	public Guest_Manager GetGuest()
	{
		return guestManager;
	}

    /// <summary>
    /// One level per minute of CurrentTimer, capped: 150 s gives 2, 330 s gives 5, and 360 s or
    /// more gives 6.
    /// </summary>
    public int GetLevel()
    {
        int level = (int)(player.CurrentTimer / 60);
        if (level > 5) level = 6;
        return level;
    }
    /// <summary>
    /// Seconds between spawns: 3 for the first guest, otherwise 10 minus the level, e.g. level 0
    /// waits 10 and level 5 waits 5; level 6 waits 6.
    /// </summary>
    public int GetWaitTime(int level, bool bFirst)
    {
        if(bFirst) return 3;
        if (level < 6) return (10 - level);
        return 6;
        
    }
	public void SetTray(bool state)
	{
		isUseTray = state;
	}
	/// <summary>
	/// Sets the tray flag and the object in the tray together.
	/// </summary>
	public void SetTrayObject(bool state, GameObject obj)
	{
		isUseTray = state;
		objTrayIn = obj;
	}
	public bool	GetUseTray()
	{
		return isUseTray;
	}
	/// <summary>
	/// The sound methods from here to PlayThreeSound only forward to soundMgr and keep no state
	/// here.
	/// </summary>
	public void StopBgm()
	{
		soundMgr.StopBGM();
	}
	public void	ChangeVolume(float volume)
	{
		soundMgr.ChangeVolume(volume);
	}
	public void	PlayBGM(Sound_BGM state)
	{
		soundMgr.PlayBGM(state);
	}
	public void	PlayHitSound()
	{
		soundMgr.PlayHitSound();
	}
	public void	PlayOntShotSound(SoundEffect effect)
	{
		soundMgr.PlayOneshotSound(effect);
	}
	public float Get_PlayOneshotSound(SoundEffect effect)
	{
	    return soundMgr.Get_PlayOneshotSound(effect);
	}
	public void PlayTwoSound(SoundEffect first, SoundEffect two, float delayTime)
	{
	    soundMgr.PlayTwoSound(first, two, delayTime);
	}
	public void PlayThreeSound(SoundEffect first, SoundEffect two, SoundEffect three, float delayTime)
	{
	    soundMgr.PlayThreeSound(first, two, three, delayTime);
	}
	/// <summary>
	/// Shows objBoom and hides it after 0.5 s; a second call within that time starts another
	/// coroutine, and the first one to finish hides it.
	/// </summary>
	public void ShowBoomEffect()
	{
		objBoom.SetActive(true);
		StartCoroutine(BoomEffect(0.5f));
	}
	IEnumerator BoomEffect(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		objBoom.SetActive(false);
	}

	/// <summary>
	/// Starts GameLoop after setting nCurThemaNo, which the lesson switches in Update, CheckPickUp
	/// and GetRequireObject key on.
	/// </summary>
	public void	PlayGame()
	{
		nCurThemaNo = 954;
		StartCoroutine(GameLoop());
	}
	
	/// <summary>
	/// Formats curLimitTimer as minutes and seconds, e.g. 185.4 gives minute 3 and second 5, shown
	/// as 03:05.
	/// </summary>
	public string GetTimer(float time)
	{
		int minute = (int)(curLimitTimer/60);
		int second = (int)(curLimitTimer - (minute*60));
		
		return string.Format("{0:00}:{1:00}", minute, second);
	}

	/// <summary>
	/// Setting it also rewrites txtTimer, so every tick in StudyFree updates the text; txtTimer
	/// must be assigned.
	/// </summary>
	public float CurrentLimitTimer
	{
		get
		{
			return curLimitTimer;
		}
		set
		{
			curLimitTimer = value;
			txtTimer.text = GetTimer(curLimitTimer);
		}
	}

	public void CallStudyFree()
	{
		StartCoroutine(StudyFree());
	}

	/// <summary>
	/// Free-study countdown of 180 units, started after the free-study sound for nCurThemaNo + 1
	/// plus 1 s. If the result screen is not active when time runs out, the attempt counts as
	/// failed, networkMgr is told, and the lesson restarts 3 s later.
	/// </summary>
	IEnumerator StudyFree()
	{
		Debug.Log("StudyFree");
		CurrentLimitTimer = 180f;
		GameResult result = GameObject.Find("GameResult").GetComponent<GameResult>();
		objStudyUI.SetActive(true);
		if(result == null) Debug.Log("result null");
		Debug.Log("cur themano : " + nCurThemaNo);
		soundMgr.PlayFreeSound(nCurThemaNo + 1);
		yield return new WaitForSeconds(soundMgr.GetFreeLength(nCurThemaNo + 1) + 1f);

		do
		{
			// WaitForSeconds resumes no sooner than the next frame, so at 60 frames per second
			// each 0.01 tick takes about 0.017 s and the 180 units last about 300 s.
			CurrentLimitTimer -= 0.01f;
			yield return new WaitForSeconds(0.01f);
		} while (!result.GetActivity() && CurrentLimitTimer > 0);

		if(!result.GetActivity())
		{
			nResult_Failed++;
			networkMgr.StudyRestart(nResult_Success, nResult_Failed);
			// RestartThema is invoked by name and runs 3 s later even though this coroutine then
			// ends.
			Invoke("RestartThema", 3f);
		}

		yield return null;
	}

    /// <summary>
    /// Guest loop, one tick per 0.01 s wait: spawns guests when the gate below allows, then drives
    /// each seated guest by its state name. It ends when this object goes inactive, lives reach 0
    /// or the limit timer expires; the rank UI is shown once, guarded by isResult.
    /// </summary>
    IEnumerator GameLoop()
    {
        float   spawnTimer = 0;
		int		nCount = 0;
		isResult = false;
        int     nGuestCount = 0;

		guestManager = GetComponent<Guest_Manager>();
		guestManager.enabled = true;
        player.CurrentTimer = 0;
        player.CreatePlayer();
		// Empties all three seats before the ready cue, so a new game starts with no guests.
		for (int i = 0; i < 3; i++) nChairGuestIdx[i] = null;
		lstGuest.Clear();


        // Switching it off first restarts the ready animation if it is still on from an earlier
        // game.
        if (objReady.activeSelf) objReady.SetActive(false);
        objReady.SetActive(true);

        // The ready cue plays its clip once; the guests come when it ends.
        yield return new WaitForSeconds(aniReady.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        VRConfig.isPlay = true;

        do
        {
            // Spawn gate: the first guest, any open order, or an empty room. spawnTimer grows 0.01
            // per tick until it reaches GetWaitTime, e.g. 8 at level 2, which is 800 ticks.
            if (isFirst || (nOrderCnt >= 1) || nGuestCount == 0)
            {
                if (spawnTimer >= GetWaitTime(GetLevel(), isFirst))
                {
                    // The first spawn consumes isFirst instead of an order.
                    if (isFirst) isFirst = false;
					else if (nOrderCnt > 0) nOrderCnt--;

                    spawnTimer = 0;
                    GameObject obj = Instantiate(prefabGuest);
                    obj.transform.SetParent(transParentGuest);
                    Guest guest = obj.GetComponent<Guest>();

                    nCount = lstGuest.Count;
                    // Fewer than three seats used: the guest takes the next index, e.g. the second
                    // guest gets seat 1.
                    if (nCount < 3)
                    {
                        lstGuest.Add(guest);
                        nChairGuestIdx[nCount] = guest;
                        guest.Init(nCount++);
                        nGuestCount++;
                    }
                    else
                    {
                        // All three slots used: look for a slot a departed guest left null. If
                        // none is free the guest is initialised with index 3 and kept out of both
                        // lists.
                        int i = 0;
                        // nChairIndex search...
                        for (i = 0; i < nCount; i++)
                        {
                            if (lstGuest[i] == null) break;
                        }
                        if (i == nCount)
                        {
                            guest.Init(i);
                        }
                        else
                        {
                            lstGuest[i] = guest;
                            nChairGuestIdx[i] = guest;
                            nCount = i;
                            nGuestCount++;
                            guest.Init(nCount);
                        }
                    }
                }
                else spawnTimer += 0.01f;
            }
            // State is matched by its ToString name; renaming those states would stop this switch
            // from matching them.
            for (int i = 0; i < lstGuest.Count; i++)
            {
                if (lstGuest[i] == null) continue;
                switch (lstGuest[i].State.ToString())
                {
                    case "Order":
                        // An ordering guest whose WaitingTime has run out hides its gst object and
                        // leaves angry; otherwise it keeps waiting.
                        if (lstGuest[i].WaitingTime <= 0)
                        {
                        	lstGuest[i].gst.gameObject.SetActive(false);
							lstGuest[i].Angry_Fail();
                        }
                        else lstGuest[i].Waiting();
                        break;
                    case "Exit":
                        // After Exit the seat is freed and the guest count drops, unless the entry
                        // already compares equal to null, as a Unity object destroyed during Exit
                        // does.
                        lstGuest[i].Exit();
                        if(lstGuest[i] != null)
                        {
                            lstGuest[i] = null;
                            nChairGuestIdx[i] = null;
                            nGuestCount--;
                        }
                        break;
                    case "Eat":
                        // An eating guest whose fEatTimeCount has run out turns happy; otherwise
                        // it keeps eating.
                        if (lstGuest[i].fEatTimeCount <= 0)
                            lstGuest[i].Happy();
                        else lstGuest[i].Eating();
                        break;
                }
            }
			// Elapsed game time drives GetLevel; the limit timer counts down only in story games.
			player.CurrentTimer += 0.01f;
			if(VRConfig.gametype == (int)GameType.STORY)
				player.CurrentLimitTimer -= 0.01f;
			
            yield return new WaitForSeconds(0.01f);

        } while (gameObject.activeSelf && player.CurrentLife > 0 && player.CurrentLimitTimer > 0);

        if (player.CurrentLife == 0 || player.CurrentLimitTimer <= 0)
        {
			if(!isResult)
			{
				isResult = true;
				uiMgr.ShowRankUI(nEarnCoin);
				player.GameOver();
			}
        }

		yield return null;
    }

	/// <summary>
	/// Binds nCurThema to the manager on the lesson's named scene object, then resets the sandwich
	/// props: tomato and pineapple are shown, and hidden again for the two prep lessons. In thema
	/// and free study it also turns on Woman_Set under Cook. It needs a freshly spawned Cook, since
	/// GameObject.Find cannot find props that were hidden earlier.
	/// </summary>
	public void Init_Food_ingredients()
	{
        // Lesson numbers not listed leave nCurThema unchanged.
        switch ((ThemaInfo)nCurThemaNo)
		{
        case ThemaInfo.Cook_Steak : nCurThema = GameObject.Find("Cook_Steak").GetComponent<CookSteak>();break;
        case ThemaInfo.Cook_Sandwich : nCurThema = GameObject.Find("Cook_Sandwich").GetComponent<ThemaMgr>();break;
        case ThemaInfo.Cook_Ramen : nCurThema = GameObject.Find("Cook_Ramen").GetComponent<CookRamen>();break;
        case ThemaInfo.Pre_Tomato : nCurThema = GameObject.Find("Pre_Tomato").GetComponent<ThemaMgr>();break;
        case ThemaInfo.Pre_Pineapple : nCurThema = GameObject.Find("Pre_Pineapple").GetComponent<ThemaMgr>();break;
        case ThemaInfo.Cook_Pineapple_Juice : nCurThema = GameObject.Find("Cook_Pineapple_Juice").GetComponent<ThemaMgr>();break;
        case ThemaInfo.Cook_Tomato_Juice : nCurThema = GameObject.Find("Cook_Tomato_Juice").GetComponent<ThemaMgr>();break;
		}
		GameObject.Find("Cook/Cook_Sandwich/Props/Tomato").SetActive(true);
		GameObject.Find("Cook/Cook_Sandwich/Props/Pineapple").SetActive(true);
        if(nCurThemaNo == (int)ThemaInfo.Pre_Pineapple || nCurThemaNo == (int)ThemaInfo.Pre_Tomato)
        {
            Debug.Log("pineapple, tomato");
            GameObject obj = GameObject.Find("Cook/Cook_Sandwich/Props/Pineapple");
            Debug.Log("pineapple name : " + obj.name);
            obj.SetActive(false);
            GameObject.Find("Cook/Cook_Sandwich/Props/Tomato").SetActive(false);
        }
		if(VRConfig.gamemode == (int)GameMode.THEMA || VRConfig.gamemode == (int)GameMode.FREESTUDY)
		{
			GameObject cook = GameObject.Find("Cook");
			if(cook != null)
			{
				Transform set = cook.transform.Find("Woman_Set");
				if(set != null)
				{
					set.gameObject.SetActive(true);
				}
			}
		}

		
	}

	/// <summary>
	/// Fades to black over 2 s and starts StartFreeStudy.
	/// </summary>
	public void	StartStudy()
	{
		SteamVR_Fade.View(Color.black, 2f);
		StartCoroutine(StartFreeStudy());
	}
	/// <summary>
	/// Order: after 3 s of black, free both hands, rebuild the kitchen, bind the lesson 1 s later,
	/// load the free-study sounds, then fade back in and start the countdown. Detaching first keeps
	/// the hands from holding objects of the destroyed kitchen.
	/// </summary>
	IEnumerator StartFreeStudy()
	{
		VRConfig.gamemode = (int)GameMode.FREESTUDY;
		isResult = false;

		yield return new WaitForSeconds(3f);

		for(int i = 0; i < hands.Length; i++)
		{
			if(hands[i].currentAttachedObject != null)
			{
				hands[i].DetachObject(hands[i].currentAttachedObject);
			}
		}
        Destroy(GameObject.Find("Cook"));
        SpawnCook();
        Invoke("Init_Food_ingredients", 1f);
		LoadFreeSound();
		if(curAttchObj != null) Destroy(curAttchObj);

		yield return new WaitForSeconds(1);
		SteamVR_Fade.View(Color.clear, 3.0f);
		

		// Checked again because other calls may change gamemode during the waits.
		if(VRConfig.gamemode == (int)GameMode.FREESTUDY)
		{
			CallStudyFree();
		}
    }
	public void	StudyResult()
	{
		for(int i = 0; i < hands.Length; i++)
		{
			if(hands[i].currentAttachedObject != null)
			{
				hands[i].DetachObject(hands[i].currentAttachedObject);
			}
		}
		soundMgr.StudyResult();
	}
	/// <summary>
	/// Stars from the score 100 - 3 × failures: 0 to 3 failures give 5 stars, 4 to 10 give 4, 11 to
	/// 16 give 3, 17 to 30 give 2, and 31 or more give 1.
	/// </summary>
	public void	Result()
	{
		for(int i = 0; i < hands.Length; i++)
		{
			if(hands[i].currentAttachedObject != null)
			{
				hands[i].DetachObject(hands[i].currentAttachedObject);
			}
		}
		CancelInvoke("StudyFree");

		soundMgr.StudyToFreePlay();
		int stars = 1;
		GameResult result = GameObject.Find("GameResult").GetComponent<GameResult>();
		nGameScore = 100 - nResult_Failed * 3;
		if(nGameScore >= 90 && nGameScore <= 100) stars = 5;
		else if(nGameScore >= 70) stars = 4;
		else if(nGameScore >= 50) stars = 3;
		else if(nGameScore >= 10) stars = 2;

		// Networked clients send the final tallies with the flag set to true.
		if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK) networkMgr.GameResultAction(nResult_Success, nResult_Failed, true);
		result.ShowResult(stars);
		
		// Both modes return to the menu after 5 s.
		if(VRConfig.gamemode == (int)GameMode.THEMA)
		{
			Invoke("ResultToMain", 5f);
		}
		else if(VRConfig.gamemode == (int)GameMode.FREESTUDY)
		{
			Invoke("ResultToMain", 5f);
		}

	}
	/// <summary>
	/// On the server the lesson number comes from VRConfig.gameno and the mode is forced to
	/// networked thema; both roles then reset failures and bind the lesson. Networked clients
	/// broadcast SetSilsup to everything under Cook.
	/// </summary>
	public void	StartThema()
	{
		isResult = false;

		Debug.Log("**** StartThema : VRConfig.playmode=" + VRConfig.playmode + " VRConfig.isServer=" + VRConfig.isServer);
		if(VRConfig.isServer)
		{
			nCurThemaNo = VRConfig.gameno;
			VRConfig.playmode = (int)PlayMode.NETWORK;
			VRConfig.gamemode = (int)GameMode.THEMA;
		}
		
		nResult_Failed = 0;
		Init_Food_ingredients();
		if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK)
		{
			Debug.Log("Send Silsup Mode");
			GameObject.Find("Cook").BroadcastMessage("SetSilsup", SendMessageOptions.DontRequireReceiver);
		}
	}
	public void LoadFreeSound()
	{
		soundMgr.LoadFreeState();
	}
    /// <summary>
    /// Loads the state sounds and effects of the current lesson.
    /// </summary>
    public void LoadSound()
    {
		soundMgr.LoadState((ThemaInfo)nCurThemaNo, 0);
        soundMgr.LoadEffect((ThemaInfo)nCurThemaNo, 0);
    }
	/// <summary>
	/// The one place in this class that sets nCurStepNo; storing the step here moves the hint,
	/// pickup and require-object logic on to the new step.
	/// </summary>
	public void PlaySound_Server(int step)
	{
		nCurStepNo = step;
		soundMgr.PlaySound(step);
	}
	public void NextStep(int step)
	{
		soundMgr.NextStep(step);
	}
	public void NextPlay()
	{
		soundMgr.NextPlay();
	}
	public float Get_Success_Length()
	{
		return soundMgr.Get_Success_Length();
	}
	/// <summary>
	/// Counts a success and starts an explanation, which stops FailPlay and DetachFromHand from
	/// reacting.
	/// </summary>
	public void	Success()
	{
		isEventExplain = true;
		nResult_Success++;
		soundMgr.Success();
	}
	/// <summary>
	/// Same counting as Success, with the success-play sound.
	/// </summary>
	public void 	SuccessPlay()
	{
		Debug.Log("success");
		nResult_Success++;
		isEventExplain = true;
		soundMgr.SuccessPlay();
	}
    public void ExplainPlay()
    {
        soundMgr.ExplainPlay();
    }
	public void	Fail()
	{
		soundMgr.Fail();
	}
	/// <summary>
	/// Unlike FailPlay, counts every call with no delay and does not check isEventExplain.
	/// </summary>
	public void Fail_Renew()
    {
        soundMgr.Fail();
        nResult_Failed++;
    	if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK) networkMgr.GameResultAction(nResult_Success, nResult_Failed, false);
    }
	/// <summary>
	/// During an explanation nothing happens. Otherwise the fail sound always plays, but the
	/// failure is counted and sent only when no delay is running: wrong grabs at 0 s and 3 s count
	/// once, and another at 6 s counts again.
	/// </summary>
	public void	FailPlay()
	{
        if (!GetEventExplain())
        {
			if(!isFailDelay)
			{
				nResult_Failed++;
	
	            fFailDelay = FAIL_DELAY_TIME;
	            isFailDelay = true;
	    		if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK) networkMgr.GameResultAction(nResult_Success, nResult_Failed, false);
			}

            soundMgr.FailPlay();
        }
	}

    private void Set_Can_PlayEffect2()
    {
        Can_PlayEffect2 = true;
    }
	/// <summary>
	/// Needs nCurThema to be a CookSteak.
	/// </summary>
	public void	PlayEffect_MeatBake_Interval()
	{
		soundMgr.PlayEffectLoop(7);
		((CookSteak)nCurThema).ShowSmokeEffect();
	}
	/// <summary>
	/// Starts the looping sound and the smoke 3 s later.
	/// </summary>
	public void	PlayEffect_MeatBake()
	{
		Invoke("PlayEffect_MeatBake_Interval", 3f);
	}

    /// <summary>
    /// Exact name match here, while SetGasrange accepts any name containing Pan or Pot;
    /// SetGasrange("Pan_01", true) sets the flag, but IsGasrange("Pan_01") returns false.
    /// </summary>
    public bool IsGasrange(string obj_name)
    {

        if(obj_name.Equals("Pan"))
		{
			return isGas_Pan;
        }
		if(obj_name.Equals("Pot"))
		{
			return isGas_Pot;
		}
		return false;
    }
	/// <summary>
	/// A name containing both Pan and Pot sets only the pan flag.
	/// </summary>
	public void	SetGasrange(string obj_name, bool state)
	{
        if(obj_name.Contains("Pan"))
		{
			isGas_Pan = state;
        }
		else if(obj_name.Contains("Pot"))
		{
			isGas_Pot = state;
		}
		
	}
	public void	PlayBubble(bool state)
	{
		soundMgr.PlayBubble(state);
	}
	public void PlayBake(bool state)
	{
		soundMgr.PlayBake(state);
	}
	public void	PlayMixer(bool state)
	{
		soundMgr.PlayMixer(state);
	}
	/// <summary>
	/// From STUDY upward, by enum value, the flag and sound go through PlayGasSound_Game; lower
	/// modes only call soundMgr.GasOn after 1 s and leave the flags unchanged.
	/// </summary>
	public void	GasOn(string obj_name, bool state)
	{
		if(VRConfig.gamemode >= (int)GameMode.STUDY)
		{
			StartCoroutine(PlayGasSound_Game(obj_name, state));
		}
		else
		{
			Invoke("GasOn_Interval", 1f);
		}
		
	}
	public void	GasOff(string obj_name, bool state)
	{
		StartCoroutine(PlayGasSound_Game(obj_name, state));
	}
	/// <summary>
	/// The flag changes at once; turning the gas on delays the sound by 1 s, turning it off plays
	/// it immediately.
	/// </summary>
	public IEnumerator PlayGasSound_Game(string obj_name, bool state)
	{
		SetGasrange(obj_name, state);
		if(state)yield return new WaitForSeconds(1f);
        soundMgr.PlayGasSound_Game(obj_name, state);
	}
	public void	GasOn_Interval()
	{
		soundMgr.GasOn();
	}
	public void	RepeatEffectOn(SoundEffect eff)
	{
		soundMgr.RepeatEffectOn(eff);
	}
	/// <summary>
	/// Stops the gas sound as well as the current effect.
	/// </summary>
	public void	RepeatEffectOff()
	{
		soundMgr.GasOff();
		soundMgr.StopEffect();
	}
	public void	RepeatEffectOn3(SoundEffect eff)
	{    
	    soundMgr.RepeatEffectOn3(eff);
	}
	public void	RepeatEffectOff3()
	{
	    soundMgr.RepeatEffectOff3();
	}
	public void	PlayMixer()
	{
		soundMgr.MixerOn();
	}
	public void	StopMixer()
	{
		soundMgr.MixerOff();
	}
	public void	PlayEffect(int index)
	{
		soundMgr.PlayEffect(index);
	}
	public void	PlayEffect(SoundEffect eff)
	{
		soundMgr.SetEffect(eff);
	}
	/// <summary>
	/// Plays nothing during the first 2 s after a kitchen spawn.
	/// </summary>
	public void	PlayEffect2(SoundEffect eff)
	{
        if(Can_PlayEffect2) soundMgr.PlayEffect2(eff);
	}
	public void	PlayEffect3(SoundEffect eff)
	{
		soundMgr.PlayEffect3(eff);
	}
	public void	PlayEffect_Loop(int index)
	{
		soundMgr.PlayEffectLoop(index);
	}
	public void	StopEffect()
	{
		soundMgr.StopEffect();
	}
    public bool GetMoveObjStatus()
    {
		if(moveObj == null) return false;
		return true;
    }
	public GameObject	GetMoveObject()
	{
        return moveObj;
	}
	/// <summary>
	/// Puts the sandwich under the dish and moves the sound on to step 4.
	/// </summary>
	public void	MakeSandwich()
	{
		Instantiate(objSandwich, objDish.transform);
		NextStep(4);
	}
	public void	CancelSendState()
	{
		soundMgr.CancelSendState();
	}
    /// <summary>
    /// Runs after a grab that passed PickUp's check: by lesson and step it sends NextEffect or
    /// HideEffect to the grabbed object so its hint changes. In ramen steps 7 and 8 it also records
    /// which hand holds the object.
    /// </summary>
    public void CheckPickUp(GameObject obj, Hand hand)
    {
        Debug.Log("nCurStepNo : " + nCurStepNo);
        switch((ThemaInfo)nCurThemaNo)
        {
        case ThemaInfo.Pre_Tomato:
            switch(nCurStepNo)
            {
            case 2: case 5 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            case 3://knife
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        case ThemaInfo.Cook_Steak:
            switch(nCurStepNo)
            {
            case 6: case 7: case 1:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            case 5: case 10:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
       	case ThemaInfo.Cook_Ramen:
       		switch(nCurStepNo)
       		{
       		case 4:
       			obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
       			break;
       		case 7:
       			if(hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand)
       			{
       				objAttchLeft = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			else
       			{
       				objAttchRight = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			// Step 7 succeeds when both hands hold objects whose names appear in "Bowl,Ladle",
       			// such as Bowl in one hand and Ladle in the other; two ladles also pass.
       			string belong = "Bowl,Ladle";
        		if(objAttchLeft != null && objAttchRight != null)
        		{
        			if(belong.Contains(objAttchLeft.name) && belong.Contains(objAttchRight.name)) SuccessPlay();
        		}
       			break;
       		case 8:
       			if(hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand)
       			{
       				objAttchLeft = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			else
       			{
       				objAttchRight = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			// A ladle with contents points toward the bowl; a bowl with contents advances, an
       			// empty one hides its effect.
       			if(obj.name.Contains("Ladle"))
       			{
       				RamenLadleEvent le = obj.GetComponent<RamenLadleEvent>();
       				if(le.GetInTheContents()) le.NextEffect_Bowl();
        			else le.NextEffect();
        		}
        		else if(obj.name.Contains("Bowl"))
        		{
        			BowlEvent bw = obj.GetComponent<BowlEvent>();
        			if(bw.GetInTheContents()) bw.NextEffect();
        			else bw.HideEffect();
        		}
       			break;
       		}
       		break;
        case ThemaInfo.Pre_Pineapple:
            switch(nCurStepNo)
            {
            case 2: case 3: case 5 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;

        case ThemaInfo.Cook_Tomato_Juice:
        case ThemaInfo.Cook_Pineapple_Juice:
            switch(nCurStepNo)
            {
            case 2: case 3: case 5 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            // The dial step hides the object's effect instead of advancing it.
            case 4 :
                obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        case ThemaInfo.Cook_Sandwich:
            switch(nCurStepNo)
            {
            case 1: case 3: case 4: case 5: case 6: case 7: case 8:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        
        }


    }
    /// <summary>
    /// Same dispatch for a hand given as a HandType number; the juice steps differ, with 2, 3 and 6
    /// advancing and 4 and 5 hiding, and sandwich step 8 does nothing here.
    /// </summary>
    public void CheckPickUp(GameObject obj, int hand)
    {

        switch((ThemaInfo)nCurThemaNo)
        {
        case ThemaInfo.Pre_Tomato:
            switch(nCurStepNo)
            {
            case 2: case 5 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            case 3://knife
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        case ThemaInfo.Cook_Steak:
            switch(nCurStepNo)
            {
            case 6: case 7: case 1:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            case 5: case 10:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
       	case ThemaInfo.Cook_Ramen:
       		switch(nCurStepNo)
       		{
       		case 4:
       			obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
       			break;
       		case 7:
       			if(hand == (int)HandType.LEFT)
       			{
       				objAttchLeft = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			else
       			{
       				objAttchRight = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			string belong = "Bowl,Ladle";
        		if(objAttchLeft != null && objAttchRight != null)
        		{
        			if(belong.Contains(objAttchLeft.name) && belong.Contains(objAttchRight.name)) SuccessPlay();
        		}
       			break;
       		case 8:
       			if(hand == (int)HandType.LEFT)
       			{
       				objAttchLeft = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			else
       			{
       				objAttchRight = obj;
       				obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
       			}
       			if(obj.name.Contains("Ladle"))
       			{
       				RamenLadleEvent le = obj.GetComponent<RamenLadleEvent>();
       				if(le.GetInTheContents()) le.NextEffect_Bowl();
        			else le.NextEffect();
        		}
        		else if(obj.name.Contains("Bowl"))
        		{
        			BowlEvent bw = obj.GetComponent<BowlEvent>();
        			if(bw.GetInTheContents()) bw.NextEffect();
        			else bw.HideEffect();
        		}
       			break;
       		}
       		break;
        case ThemaInfo.Pre_Pineapple:
            switch(nCurStepNo)
            {
            case 2: case 3: case 5 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;

        case ThemaInfo.Cook_Tomato_Juice:
        case ThemaInfo.Cook_Pineapple_Juice:
            switch(nCurStepNo)
            {
            case 2: case 3: case 6 :
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            case 4: case 5 :
                obj.SendMessage("HideEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        case ThemaInfo.Cook_Sandwich:
            switch(nCurStepNo)
            {
            case 1: case 3: case 4: case 5: case 6: case 7:
                obj.SendMessage("NextEffect", SendMessageOptions.DontRequireReceiver);
                break;
            }
            break;
        
        }


    }
	/// <summary>
	/// Reports only the grip to networkMgr, without checking the step.
	/// </summary>
	public void PickUp_Network_Free(GameObject obj, Hand hand)
	{
       	networkMgr.GameHandGrip(obj.name, (hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand) ? (int)HandType.LEFT : (int)HandType.RIGHT);
	}
	/// <summary>
	/// Each grab becomes the current attached object. In ramen steps 7 and 8 only a Bowl or Ladle
	/// reaches CheckPickUp; otherwise a wrong object is a failure and a matching one advances the
	/// hint. Matching is case-sensitive: Pre_Tomato step 3 needs a name containing lower-case
	/// knife.
	/// </summary>
	public void	PickUp(GameObject obj, Hand hand)
	{
		curAttchObj = obj;
		moveObj = obj;
		string belong = GetRequireObject();
		if(belong.Equals("Ladle,Bowl"))
		{
			if(belong.Contains(obj.name)) CheckPickUp(obj, hand);
		}
		else
		{
			// "none" accepts any object; an empty requirement also passes, since every name
			// contains the empty string.
			if(!belong.Equals("none") && !obj.name.Contains(belong))
			{
				FailPlay();
			}
			else
			{
				CheckPickUp(obj, hand);
			}
		}
		
    	// Networked clients also report the grip and hand.
    	if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK)
            {
                networkMgr.GameHandGrip(obj.name, (hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand) ? (int)HandType.LEFT : (int)HandType.RIGHT);
                if(obj.name.Contains("tomato_on_stroage"))
                {
                	Debug.Log("*** Position=" + obj.transform.localPosition + " localRotation=" + obj.transform.localRotation);
                }
            }

	}
	/// <summary>
	/// Same check for a hand number; a free-study server does not count wrong grabs, and nothing is
	/// sent on.
	/// </summary>
	public void	PickUp(GameObject obj, int hand)
	{
		curAttchObj = obj;
		moveObj = obj;
		string belong = GetRequireObject();
		if(belong.Equals("Ladle,Bowl"))
		{
			if(belong.Contains(obj.name)) CheckPickUp(obj, hand);
		}
		else
		{
			if(!belong.Equals("none") && !obj.name.Contains(belong))
			{
				if(VRConfig.gamemode == (int)GameMode.FREESTUDY && VRConfig.isServer) {
				} else {
					FailPlay();
				}
			}
			else
			{
				CheckPickUp(obj, hand);
			}
		}
	}
	/// <summary>
	/// Returns the substring the grabbed object's name must contain at the current step. Sandwich
	/// steps not listed and unknown lessons give "none"; unlisted steps of the other lessons give
	/// an empty string, which every name contains.
	/// </summary>
	public string	GetRequireObject()
	{
		string object_name = string.Empty;
        switch((ThemaInfo)nCurThemaNo)
        {
        case ThemaInfo.Pre_Tomato:
            switch(nCurStepNo)
            {
            case 2: case 5:
                object_name = "tomato";
                break;
            case 3:
                object_name = "knife";
                break;
            }
            break;
        case ThemaInfo.Pre_Pineapple:
            switch(nCurStepNo)
            {
            case 2:
                object_name = "pineapple";
                break;
            case 3:
                object_name = "knife";
                break;
            }
            break;
        case ThemaInfo.Cook_Sandwich:
            switch(nCurStepNo)
            {
            case 1:
                object_name = "Dish";
                break;
            case 3: case 7:
                object_name = "bread";
                break;
            case 4:
                object_name = "Cabbage";
                break;
            case 5:
                object_name = "tomato";
                break;
            case 6:
                object_name = "Ham";
                break;	
            default:
                object_name = "none";
                break;
            }
            break;
        case ThemaInfo.Cook_Steak:
            switch(nCurStepNo)
            {
            case 1:
                object_name = "Dish";
                break;
            case 5: case 10:
                object_name = "Steak";
                break;
            case 6:
                object_name = "Pepper";
                break;
            case 7:
                object_name = "Salt";
                break;
            }
            break;
       	case ThemaInfo.Cook_Ramen:
       		switch(nCurStepNo)
       		{
       		case 3: case 6:
       			object_name = "Gasrange";
       			break;
       		case 4:
       			object_name = "noodle";
       			break;
       		case 7: case 8:
       			// A marker, not a name: PickUp tests it the other way round, checking that the
       			// object name is part of this string.
       			object_name = "Ladle,Bowl";
       			break;
       		}
       		break;
        case ThemaInfo.Cook_Tomato_Juice:
            switch(nCurStepNo)
            {
            case 2:
                object_name = "glass";
                break;
            case 3:
                object_name = "tomato";
                break;
            case 4:
                object_name = "dial";
                break;
            case 5:
                object_name = "blender_cup";
                break;
            }
            break;
        case ThemaInfo.Cook_Pineapple_Juice:
            switch(nCurStepNo)
            {
            case 2:
                object_name = "glass";
                break;
            case 3:
                object_name = "pineapple";
                break;
            case 4:
                object_name = "dial";
                break;
            case 5:
                object_name = "blender_cup";
                break;
            }
            break;
        default:
            object_name = "none";
            break;
        
        }
        return object_name;
    }
	/// <summary>
	/// Re-arms Update's hint so the next frame handles the current step; call it after nCurStepNo
	/// changes.
	/// </summary>
	public void ShowHint()
    {
        isPlayingHint = false;
        sHintName = string.Empty;
    }
	public bool GetEventExplain()
    {
        return isEventExplain;
    }
    /// <summary>
    /// Ignored during an explanation. In ramen step 4 a released noodle turns its hint back on; in
    /// steps 7 and 8 releasing while that hand holds a Bowl or Ladle forgets the hand's object and
    /// turns the released object's hint on. Past the explanation check curAttchObj is cleared in
    /// every case.
    /// </summary>
    public void DetachFromHand(GameObject obj, Hand hand)
    {
        if (GetEventExplain()) return;
        string obj_name = GetRequireObject();
        switch((ThemaInfo)nCurThemaNo)
        {
		case ThemaInfo.Cook_Ramen:
       		switch(nCurStepNo)
       		{
       		case 4:
       			if(obj.name.Contains(obj_name))
       			{
       				obj.SendMessage("OnHint", SendMessageOptions.DontRequireReceiver);
       			}
       			break;
       		case 7: case 8:
       			if(hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand)
       			{
       				if(objAttchLeft != null)
       				{
       					if(objAttchLeft.name.Contains("Bowl") || objAttchLeft.name.Contains("Ladle"))
       					{
        					objAttchLeft = null;
        					obj.SendMessage("OnHint", SendMessageOptions.DontRequireReceiver);
        				}
        			}
        		}
       			else if(hand.handType == Valve.VR.SteamVR_Input_Sources.RightHand)
       			{
       				if(objAttchRight != null)
       				{
       					if(objAttchRight.name.Contains("Bowl") || objAttchRight.name.Contains("Ladle"))
       					{
       						objAttchRight = null;
       						obj.SendMessage("OnHint", SendMessageOptions.DontRequireReceiver);
       					}
       				}
       			}
       			break;
       		}
       		break;
        }
        curAttchObj = null;

    }

	/// <summary>
	/// Networked clients send the released object's position, rotation and Rigidbody velocities
	/// with the hand number; the blender dial and gas range knobs are not sent. The object must
	/// have a Rigidbody.
	/// </summary>
	public void HandRelease(Hand hand, GameObject obj)
	{
    	if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK)
            {
				Debug.Log("HandRelease: obj=" + obj.name);
				if(obj.name.Equals("blender_dial") || obj.name.Contains("Gasrange_")) return;

				Vector3 position = obj.transform.position;
				Quaternion quaternion = obj.transform.rotation;
				Vector3 velocity = obj.GetComponent<Rigidbody>().velocity;
				Vector3 angular = obj.GetComponent<Rigidbody>().angularVelocity;
				if (hand.handType == Valve.VR.SteamVR_Input_Sources.LeftHand)
				{
					networkMgr.GameHandRelease((int)HandType.LEFT, position, quaternion, velocity, angular);
				}
				else
				{
					networkMgr.GameHandRelease((int)HandType.RIGHT, position, quaternion, velocity, angular);
				}
				Debug.Log("Send Position: " + position);
				Debug.Log("Send Rotation: " + quaternion);
				Debug.Log("Send Velocity: " + velocity);
				Debug.Log("Send AngularVelocity: " + angular);
            }
	}
	public void	SendDivide(int id)
	{
		networkMgr.GameDivide(id);
	}
 	public void SendSwitch(int id, int on = 0)
    {
        networkMgr.GameSwitch(id, on);
    }
	public bool	GetAttachObj()
    {
        if (curAttchObj == null) return false;
        return true;
    }
	public string	GetAttachName()
	{
        if (curAttchObj != null)
            return curAttchObj.name;
		return string.Empty;
	}
	public string	GetHintName()
	{
		return sHintName;
	}
	/// <summary>
	/// Does nothing if no active Woman_Set exists, as in study mode where SpawnCook hides it.
	/// </summary>
	public void	StartTalking()
	{
		GameObject cook = GameObject.Find("Woman_Set");
        if (cook != null)
        {
			cook.GetComponent<Woman>().StartTalking();
		}
	}
	public void	StopTalking()
	{
		GameObject cook = GameObject.Find("Woman_Set");
        if (cook != null)
		{
			cook.GetComponent<Woman>().StopTalking();
		}
	}

	public void	Success_Action()
	{
		StartAction(1);
	}
	public void Failed_Action()
	{
		StartAction(0);
	}
	/// <summary>
	/// Type 1 is the success action and 0 the failure action, as the two wrappers above pass them.
	/// </summary>
	public void StartAction(int type)
	{
		GameObject cook = GameObject.Find("Woman_Set");
		if(cook != null)
		{
			cook.GetComponent<Woman>().StartAction(type);
		}
	}
	public void AttachTongs()
	{
		isAttachTongs = true;
	}
	public void DetachTongs()
	{
		isAttachTongs = false;
	}
	public bool	GetTongs()
	{
		return isAttachTongs;
	}
	/// <summary>
	/// Starting only while hidden means repeated calls do not reset the gauge; curTime 1 gives it
	/// one second to fill.
	/// </summary>
	public void	DrawPotGauge()
	{
		if(!imgPot.gameObject.activeSelf)
		{
			curTime = 1f;
			imgPot.gameObject.SetActive(true);
		}
	}
	public void	HidePot()
	{
		imgPot.gameObject.SetActive(false);
		imgPot.fillAmount = 0;
	}
	public void CookDelivery(int index, bool state)
	{
	}

	public int GetThemaNumber(){ return nCurThemaNo; }

	/// <summary>
	/// Either branch adds one; with 7 ThemaInfo names, 5 becomes 6 and 6 becomes 7, the count
	/// itself.
	/// </summary>
	public void Next_Study()
    {
        int max = System.Enum.GetNames(typeof(ThemaInfo)).Length;

        if ((nCurThemaNo + 1) == max)
            nCurThemaNo = max;
        else
            nCurThemaNo += 1;
    }
    /// <summary>
    /// Never goes below 0: from 1, 0 or -1 it lands on 0.
    /// </summary>
    public void Prev_Study()
    {
        if ((nCurThemaNo - 1) <= 0)
            nCurThemaNo = 0;
        else
            nCurThemaNo -= 1;
    }
    public bool IsPrev()
    {
        if (nCurThemaNo > 0) return true;
        else
            return false;
    }
    /// <summary>
    /// True while the number is below the count of ThemaInfo names, so Next_Study can reach that
    /// count.
    /// </summary>
    public bool IsNext()
    {
        if (nCurThemaNo < System.Enum.GetNames(typeof(ThemaInfo)).Length) return true;
        else
            return false;
    }

	/// <summary>
	/// Stops effects, frees the hands, fades out and rebuilds Cook at once from Resources, then
	/// restarts free study after 2 s or the lesson after 4 s and fades in at 3 s. Renaming the
	/// clone to Cook is what lets later GameObject.Find("Cook") calls locate it.
	/// </summary>
	public void RestartThema()
    {
        soundMgr.AllStopEffect();
        for (int i = 0; i < hands.Length; i++)
        {
            if (hands[i].currentAttachedObject != null)
            {
                hands[i].DetachObject(hands[i].currentAttachedObject);
            }
        }
		SteamVR_Fade.View(Color.black, 2f);
		Destroy(GameObject.Find("Cook"));
		GameObject obj = Instantiate((GameObject)Resources.Load("Thema/Cook"));
		obj.name = "Cook";


        if (VRConfig.gamemode == (int)GameMode.FREESTUDY)
        {
            Invoke("StartStudy", 2f);
        }
        else
        {
            Invoke("StartThema", 4f);
        }
        if (curAttchObj != null) Destroy(curAttchObj);
        Invoke("Clear", 3f);

        
    }
	public void AllStopEffect()
	{
		soundMgr.AllStopEffect();
	}
    /// <summary>
    /// Moves to the next lesson unless this is the last ThemaInfo index, in which case it returns
    /// to the menu; both after a 2 s fade.
    /// </summary>
    public void NextThema()
    {
		soundMgr.AllStopEffect();
        SteamVR_Fade.View(Color.black, 2f);

        if(nCurThemaNo < System.Enum.GetNames(typeof(ThemaInfo)).Length - 1)
		{
			Invoke("NextThema_Interval", 2f);
		}
		else
		{
			Invoke("Thema_Menu_Interval", 2f);
		}
    }
	public void ResultToMain()
	{
		// The class server's kitchen stays on the student's result: it has no menu to go back to.
		if(VRConfig.isServer) return;
		// Free study becomes thema mode again, so the next lesson starts in thema.
		if(VRConfig.gamemode == (int)GameMode.FREESTUDY) VRConfig.gamemode = (int)GameMode.THEMA;
		isGas_Pan = false;
		isGas_Pot = false;
		soundMgr.Main_AllStopEffect();
		// Ends GameLoop, StudyFree and any running gas or bell coroutine on this component;
		// pending Invoke calls are not affected.
		StopAllCoroutines();
		uiMgr.CloseRankUI();
		StopBgm();
		objPauseUI.SetActive(false);
		isResult = true;
		ThemaMenu();
	}
	/// <summary>
	/// Guarded by VRConfig.bCheat, so repeated calls do nothing until Thema_Menu_Interval clears
	/// it; it acts only when playmode is 0.
	/// </summary>
	public void CheatThema()
	{
		Debug.Log("CheatThema Call");
		if(VRConfig.bCheat == true) return;
		VRConfig.bCheat = true;

		if(VRConfig.playmode == 0)
		{
			if(VRConfig.gamemode == (int)GameMode.FREESTUDY) VRConfig.gamemode = (int)GameMode.THEMA;
			isGas_Pan = false;
			isGas_Pot = false;
			soundMgr.AllStopEffect();
			SteamVR_Fade.View(Color.black, 2f);
			Invoke("Thema_Menu_Interval", 2f);
		}
	}
	/// <summary>
	/// Fades out and shows the menu 2 s later.
	/// </summary>
	public void ThemaMenu()
	{
		SteamVR_Fade.View(Color.black, 2f);
		uiMgr.CloseRankUI();
		Invoke("Thema_Menu_Interval", 2f);
	}
    /// <summary>
    /// Spawn at 1 s, start at 3 s, fade in at 2 s; StartThema must come after SpawnCook because
    /// Init_Food_ingredients finds the new kitchen's lesson objects by name.
    /// </summary>
    public void NextThema_Interval()
    {
        nCurThemaNo += 1;
        Destroy(GameObject.Find("Cook"));
        Invoke("SpawnCook", 1f);
        Invoke("StartThema", 3f);
        if (curAttchObj != null) Destroy(curAttchObj);
        Invoke("Clear", 2f);
    }
	/// <summary>
	/// Frees the hands and the grabbed object, rebuilds the kitchen 1 s later, shows the cafe and
	/// menu, and clears the cheat guard.
	/// </summary>
	public void Thema_Menu_Interval()
	{
		Debug.Log("Thema_Menu_Interval Call");
        if (curAttchObj != null) Destroy(curAttchObj);
        for (int i = 0; i < hands.Length; i++)
        {
            if (hands[i].currentAttachedObject != null)
            {
                hands[i].DetachObject(hands[i].currentAttachedObject);
            }
        }
		objStudyUI.SetActive(false);
        Destroy(GameObject.Find("Cook"));
		Invoke("SpawnCook", 1f);
		ui_upgrade.ShowCafe(VRConfig.grade);
		uiMgr.OnMove_Menu();
		VRConfig.bCheat = false;
		Invoke("Clear", 2f);
	}
    /// <summary>
    /// Spawn at 1 s, lesson start at 4 s, fade in at 3 s.
    /// </summary>
    public void Restart()
    {
		Debug.Log("Restart");
		soundMgr.AllStopEffect();
        Destroy(GameObject.Find("Cook"));
        Invoke("SpawnCook", 1f);
        Invoke("StartThema", 4f);
        SteamVR_Fade.View(Color.black, 2f);
        if (curAttchObj != null) Destroy(curAttchObj);
        Invoke("Clear", 3f);
    }
	public void	Regame()
	{
	}
	/// <summary>
	/// Spawn at 2 s, then Set_glass at 2.5 s; the fade clears at 1 s, before the kitchen returns.
	/// </summary>
	public void	Restart_Juice()
	{
        Destroy(GameObject.Find("Cook"));
        Invoke("SpawnCook", 2f);
        Invoke("Set_glass", 2.5f);
        SteamVR_Fade.View(Color.black, 1f);
        if (curAttchObj != null) Destroy(curAttchObj);
        Invoke("Clear", 1f);
	}
	/// <summary>
	/// Requires an object named Cook_Juice with a JuiceManager; networked clients report the
	/// current step, then the sound moves on to step 3.
	/// </summary>
	public void	Set_glass()
	{
		GameObject.Find("Cook_Juice").GetComponent<JuiceManager>().Set_glass();
		Init_Food_ingredients();
		if(!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.NETWORK) networkMgr.GameStatus(nCurStepNo, 0);
		NextStep(3);
	}
	/// <summary>
	/// In STUDY mode Woman_Set is hidden and the player recreated; otherwise clients hide the game
	/// UI. Can_PlayEffect2 opens 2 s later.
	/// </summary>
	public void	SpawnCook()
	{
        Can_PlayEffect2 = false;
        GameObject obj = Instantiate((GameObject)Resources.Load("Thema/Cook"));
        obj.name = "Cook";
		if(VRConfig.gamemode == (int)GameMode.STUDY)
		{
			obj.transform.Find("Woman_Set").gameObject.SetActive(false);
			player.CreatePlayer();
		}
		else
		{
			if(!VRConfig.isServer)player.objGameUI.SetActive(false);
		}

        Invoke("Set_Can_PlayEffect2", 2f);
    }
    /// <summary>
    /// Invoked by name after scene changes; fades back in over 2 s.
    /// </summary>
    private void Clear()
    {
        SteamVR_Fade.View(Color.clear, 2f);
    }
    /// <summary>
    /// Leaves curAttchObj pointing at the destroyed object, which Unity's null comparison then
    /// treats as null.
    /// </summary>
    public void Destroy_AttachObj()
    {
        Destroy(curAttchObj);
    }
    public void Success_Put_Fruit()
    {
        soundMgr.Success_Put_Fruit();
    }

}
