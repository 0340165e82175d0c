/*
 * Drives the main VR menu: it loads saved settings into VRConfig at start, switches between the
 * menu, solo, online, failed and setting panels on button presses, and runs the fade-and-move
 * sequences that start a lesson, start the serving game and return to the menu. The Game button or
 * OnStudy sets VRConfig.gamemode, and OnMenuUI later reads that value to decide which panel to
 * reopen, then clears it to -1. The player is placed at transPos[1] for play and at transPos[0]
 * for the menu.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class UI_TouchEvent : MonoBehaviour
{
    /// <summary>
    /// BtnEvent receives these as an int from the UI, so the member order fixes the index each
    /// button sends: Solo is 0, Setting 7, Exit 8, ServerQuit 9 and Game 10.
    /// </summary>
    public enum ButtonInfo
    {
        Solo = 0,
        Back,
        Prev,
        Next,
        Start,
        Online,
        Retry,
        Setting,
        Exit,
        ServerQuit,
        Game
    }

    [SerializeField]
    private GameObject objUI;
    [SerializeField]
    private GameObject objMenu;
    [SerializeField]
    private GameObject objSolo;
    [SerializeField]
    private GameObject objOnline;
    [SerializeField]
    private GameObject objFailed;
    [SerializeField]
    private GameObject objSetting;
    [SerializeField]
    private GameObject objGame;

    // 서버 상태
    [SerializeField]
    private TextMeshProUGUI textServerMsg;
    private VRSceneManager networkMgr;

    // 출발 목적지 포지션
    public Vector3[] vecPosPlayer;
    /// <summary>
    /// Index 0 is where OnMenuUI puts the player and index 1 is where OnStudy and OnGame put it, so
    /// the array needs at least two entries.
    /// </summary>
    public Transform[] transPos;

    [SerializeField]
    private RankingManager rankManager;

    // MenuUI Text
    [SerializeField]
    private TextMeshProUGUI[] textMenuUI;

    // SettingUI Text
    [SerializeField]
    private TextMeshProUGUI[] textSettingUI;

    // SoloUI Text
    [SerializeField]
    private TextMeshProUGUI[] textSingleUI;

    // OnlineUI Text
    [SerializeField]
    private TextMeshProUGUI[] textOnlineUI;

    // 스터디 요리 목록
    private string[] strStudySubject = { "Slice Tomato", "Slice Pineapple", "Sandwich", "Steak", "Ramen", "Tomato Juice", "Pineapple Juice" };

    // 서버 메세지
    private string[] strServerMsg = { "Connecting to server...", "Waiting for command..", "Connection failure", "Server disconnected" };

    /// <summary>
    /// Each of the three settings is read from PlayerPrefs when the key exists; otherwise the
    /// default is set and saved at once, so the next run finds the key.
    /// </summary>
    void Start()
    {
        // VRSceneManager 캐싱
        networkMgr = GetComponent<VRSceneManager>();

        if (PlayerPrefs.HasKey("nickname"))
        {
            VRConfig.nickname = PlayerPrefs.GetString("nickname");
        }
        else
        {
            VRConfig.nickname = "Student1";
            PlayerPrefs.SetString("nickname", "Student1");
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.HasKey("playmode"))
        {
            VRConfig.playmode = PlayerPrefs.GetInt("playmode");
        }
        else
        {
            VRConfig.playmode = 0;
            PlayerPrefs.SetInt("playmode", 0);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.HasKey("gametype"))
        {
            VRConfig.gametype = PlayerPrefs.GetInt("gametype");

        }
        else
        {
            VRConfig.gametype = 0;
            PlayerPrefs.SetInt("gametype", 0);
            PlayerPrefs.Save();
        }
        // The ranking score is deleted on every start, so no score from an earlier run is left in
        // PlayerPrefs after this runs.
        PlayerPrefs.DeleteKey("RankingScore");
    }

    private void OnDisable()
    {
        // 다시 불러올 때 리셋용.
        objOnline.SetActive(false);
        objFailed.SetActive(false);
        objSolo.SetActive(false);
        objMenu.SetActive(true);
    }

    /// <summary>
    /// The int is cast to ButtonInfo; Prev, Next, Start, Online and Retry, and any number outside
    /// the enum, match no case and do nothing.
    /// </summary>
    public void BtnEvent(int index)
    {
        switch ((ButtonInfo)index)
        {
            case ButtonInfo.Solo:
                // 솔로 ui -> 플레이 모드로 변경.
                objMenu.SetActive(false);
                // 싱글 플레이
                if (VRConfig.playmode == 0)
                {
                    objOnline.SetActive(false);
                    objSolo.SetActive(true);
                }
                // 온라인 플레이 
                else
                {
                    objOnline.SetActive(true);
                    networkMgr.GetAddress(); //서버 연결
                }
                break;

            case ButtonInfo.Game:
                objMenu.SetActive(false);
                SteamVR_Fade.View(Color.black, 2);
                // The serving game (timed or unlimited) makes OnMenuUI reopen the main menu on
                // return.
                VRConfig.gamemode = (int)GameMode.STUDY;
                InitUI();
                // The coroutine is started by name, so the string must match the method OnGame
                // exactly.
                StartCoroutine("OnGame");
                break;

            case ButtonInfo.Back:
                // 소로 -> 메뉴 ui 변경.
                objSolo.SetActive(false);
                objFailed.SetActive(false);
                objSetting.SetActive(false);
                objMenu.SetActive(true);
                // Clears any server message left over from the online panel.
                textServerMsg.text = string.Empty;
                break;

            case ButtonInfo.Exit:
                // 빌드 화면에서만 남아 있는걸 방지하기 위해.
                Application.Quit();
                break;

            case ButtonInfo.ServerQuit:
                objOnline.SetActive(false);
                objMenu.SetActive(true);

                // The disconnect and the message reset run only while a connection is in progress;
                // otherwise the online panel just closes.
                if (networkMgr.IsConnecting())
                {
                    networkMgr.DisconnectToServer();
                    textServerMsg.text = strServerMsg[0];
                }

                break;

            case ButtonInfo.Setting:
                objMenu.SetActive(false);
                objSetting.SetActive(true);
                break;
        }
    }

    // 스터디 스테이지 설정.
    public void OnSelectRecipe(int themaNo)
    {
        // The chained assignment stores the same number in GameMgr's nCurThemaNo and in
        // VRConfig.sceneno.
        VRConfig.sceneno = GameMgr.GetInstance().nCurThemaNo = themaNo;

        // 화면 암전.
        SteamVR_Fade.View(Color.black, 2);
        objOnline.SetActive(false);

        GameMgr.GetInstance().AllStopEffect();

        // Any existing object named Cook is removed before SpawnCook creates a new one.
        Destroy(GameObject.Find("Cook"));

        GameMgr.GetInstance().SpawnCook();
        InitUI();

        // 코루틴 함수 호출.
        StartCoroutine("OnStudy");
    }

    public void ShowRankUI(int score)
    {
        rankManager.ShowRankUI(score);
    }
    public void CloseRankUI()
    {
        rankManager.CloseRankUI();
    }

    private IEnumerator OnStudy()
    {
        // The lesson makes OnMenuUI reopen the solo or online panel on return.
        VRConfig.gamemode = (int)GameMode.THEMA;

        // The 2-second wait matches the 2-second fade to black started in OnSelectRecipe, so the
        // player is moved while the view is dark.
        yield return new WaitForSeconds(2);
        GameObject player = GameObject.Find("Player");

        if (player != null)
        {
            player.transform.SetPositionAndRotation(transPos[1].localPosition, transPos[1].localRotation);
        }
        GameMgr.GetInstance().ui_upgrade.ShowCafe(0);
        GameMgr.GetInstance().StartThema();

        // 화면 밝기...
        SteamVR_Fade.View(Color.clear, 3f);

        // LoadSound runs 2 seconds after the fade back in begins.
        yield return new WaitForSeconds(2);
        GameMgr.GetInstance().LoadSound();
    }

    private IEnumerator OnGame()
    {
        yield return new WaitForSeconds(1);
        GameObject player = GameObject.Find("Player");

        if (player != null)
        {
            player.transform.SetPositionAndRotation(transPos[1].localPosition, transPos[1].localRotation);
        }
        Destroy(GameObject.Find("Cook"));
        // The dish list is emptied before the new cook spawns, so the game starts with an empty
        // lst_Dish.
        GameMgr.GetInstance().dishmanager.lst_Dish.Clear();
        GameMgr.GetInstance().SpawnCook();
        objGame.SetActive(true);

        GameMgr.GetInstance().ui_upgrade.ShowCafe(0);

        // The story game gives a 360 limit; any other game type gives 999.
        if (VRConfig.gametype == (int)GameType.STORY)
        {
            GameMgr.GetInstance().GetPlayer().CurrentLimitTimer = 360;
        }
        else
        {
            GameMgr.GetInstance().GetPlayer().CurrentLimitTimer = 999;
        }

        // 화면 밝기...
        SteamVR_Fade.View(Color.clear, 1f);

        yield return new WaitForSeconds(1);

        // PlayGame starts only after the second 1-second wait, once the fade back in is under way.
        GameMgr.GetInstance().PlayGame();
    }

    /// <summary>
    /// Starts the return sequence; OnMenuUI does the move and picks the panel.
    /// </summary>
    public void OnMove_Menu()
    {
        StartCoroutine("OnMenuUI");
    }

    private IEnumerator OnMenuUI()
    {
        yield return new WaitForSeconds(1);
        GameObject player = GameObject.Find("Player");

        if (player != null)
        {
            player.transform.SetPositionAndRotation(transPos[0].localPosition, transPos[0].localRotation);
        }
        
        // 화면 밝기...
        SteamVR_Fade.View(Color.clear, 1f);

        yield return new WaitForSeconds(1);

        // The lesson and free study return to the solo or online panel, the serving game returns
        // to the main menu, and any other value only shows the disconnected message.
        if (VRConfig.gamemode == (int)GameMode.THEMA || VRConfig.gamemode == (int)GameMode.FREESTUDY)
        {
            if (VRConfig.playmode == (int)PlayMode.NETWORK)
            {
                GameMgr.GetInstance().AllStopEffect();
                // Index 3 of strServerMsg is the disconnected message.
                DrawServerMsg(3);
                objOnline.SetActive(true);
            }
            else
            {
                objSolo.SetActive(true);
            }
        }
        else if (VRConfig.gamemode == (int)GameMode.STUDY)
        {
            objMenu.SetActive(true);
        }
        else
        {
            DrawServerMsg(3);
        }
        // Reset to -1 so that a second call without a new lesson or game reaches only the else
        // branch and shows the disconnected message.
        VRConfig.gamemode = -1;
    }

    /// <summary>
    /// Hides the online, menu and solo panels; the setting and failed panels are left as they are.
    /// </summary>
    public void InitUI()
    {
        objOnline.SetActive(false);
        objMenu.SetActive(false);
        objSolo.SetActive(false);
    }

    private void DrawUI()
    {
        if (!objUI.activeSelf)
        {
            objUI.SetActive(true);
        }
    }

    /// <summary>
    /// msgIdx must be 0 to 3, the indices of strServerMsg; any other value throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void DrawServerMsg(int msgIdx)
    {
        textServerMsg.text = strServerMsg[msgIdx];
    }
}
