/*
 * Runs the teacher-side server that watches and drives student VR kitchens. Start creates a
 * ServerManager and registers one handler per request packet type. Connect and disconnect events
 * fill a dictionary of student records keyed by network node. Handlers and UI callbacks only set
 * m_updateMember, and Update then redraws the ready-student list in MainMenu. While a lesson runs
 * (m_isEmulation), sync packets fill pose buffers that Update eases the avatar transforms toward,
 * and grip, release, switch and divide packets replay the student's actions on the server's own
 * kitchen objects. Status and result packets drive step display, narration and score storage in
 * PlayerPrefs, and the settings popup edits one playmode integer that is also kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text;


/// <summary>
/// 교사용 PC서버 매니저.
/// 학생PC들을 모니터링하고 원격제어하기 위한 컨트롤러
/// </summary>
public class ClassServer : MonoBehaviour
{
    /// <summary>
    /// Created in Start; every packet to a student goes out through it, and StartServer is only
    /// called from CBGetSSID.
    /// </summary>
    private ServerManager m_serverMgr = null;
    /// <summary>
    /// Dirty flag for the student list. Network handlers and UI callbacks set it, and Update
    /// rebuilds MainMenu's user list from m_members once and clears it, so the redraw happens in
    /// Update rather than in the code that changed the data.
    /// </summary>
    private bool m_updateMember = false;
    /// <summary>
    /// Keyed by network node id. An entry is added on Connect and removed on Disconnect. gameState
    /// is 1 after a user request and 2 once a game is started or ended, and only state 1 is listed
    /// in Update. Handlers that index it directly, such as OnReceiveReqUser and OnSelectStudent,
    /// assume the node is present.
    /// </summary>
    protected Dictionary<int, MemberList> m_members = new Dictionary<int, MemberList>();

    /// <summary>
    /// True while a lesson runs for the selected student. It gates pose easing in Update and the
    /// status, result, grip and release handlers. GameStart and OnEmulation set it; onStopGame and
    /// OnReceiveReqEnd clear it.
    /// </summary>
    private bool m_isEmulation = false;

    [SerializeField] private Text txtStatusTitle;
    [SerializeField] GameObject userStatus;
    public GameObject objMonitor;
    [SerializeField] GameObject popupPanel;
    GameObject leftBtn;
    GameObject rightBtn;

    private bool m_goNext = false;

    /// <summary>
    /// Dictionary key of the student picked in the UI. Start and stop packets go to this node, and
    /// it stays 0 until a student is selected.
    /// </summary>
    private int m_selectNode = 0;

    /// <summary>
    /// Settings tab index used by SetTab: 0, 1 and 2 pick those tabs, and any other value shows the
    /// fourth tab.
    /// </summary>
    private int m_tab;
    /// <summary>
    /// Help page index, kept within 0..5 by OnLeftBtn and OnRightBtn.
    /// </summary>
    private int m_help;

    private int m_currentTraining = 0;

    private enum Popup
    {
        Setting = 0,
        Help,
        Alert
    }

    /// <summary>
    /// Values index objScene, so the inspector order of objScene must be Title, Monitor, Console,
    /// Status.
    /// </summary>
    private enum Scene
    {
        Title = 0,
        Monitor,
        Console,
        Status
    }

    /// <summary>
    /// One connected student. node and roomId start at -1. sceneStep and sceneTry come from status
    /// packets, and gameNo is the lesson sent to that student.
    /// </summary>
    protected class MemberList
    {
        public string nickname = null;
        public string userid = null;
        public IPEndPoint endPoint = null;
        public int node = -1;
        public int roomId = -1;
        public int gameState;
        public int gameNo;
        public int sceneStep;
        public int sceneResult;
        public int sceneTry;
    }


    [SerializeField] private GameObject[] objScene;

    /// <summary>
    /// Avatar transforms mirrored from the student. Index 1 is the left hand and index 2 the right
    /// hand, each with a Hand(L)_Server or Hand(R)_Server child. The pose buffers are sized 3 in
    /// Init, so at most three entries can be driven.
    /// </summary>
    [SerializeField] private Transform[] trans;
    /// <summary>
    /// Target poses written by OnReceiveReqSync and read by Update; vecTrans[i] and quatTrans[i]
    /// belong to trans[i].
    /// </summary>
    private Vector3[] vecTrans;
    private Quaternion[] quatTrans;
    private bool isTmpGrap = false;
    /// <summary>
    /// Set after a sync packet is decoded. While it is set, further sync packets are dropped, and
    /// Update clears it during a lesson, so at most one packet per frame overwrites the targets.
    /// </summary>
    private bool isSync = false;
    private bool isGrap = false;
    /// <summary>
    /// Carries the MainMenu component used for the user list, step status and result tab;
    /// LoadSceneFinished re-binds it to "Canvas".
    /// </summary>
    [SerializeField] private GameObject mainMenu;
    bool m_ChangeScene;

    private enum Hand
    {
        Left = 0,
        Right
    }

    /// <summary>
    /// Objects currently held by each hand. They are set on grip and cleared on release or in
    /// ReleaseHand.
    /// </summary>
    GameObject LeftHoldObj, RightHoldObj;
    /// <summary>
    /// Parents the held objects had before grip, restored on release.
    /// </summary>
    GameObject LeftParent, RightParent;

    /// <summary>
    /// Marks this process as the server and loads the stored playmode. On first run it writes 0 so
    /// later reads find the key. XR rendering is turned off on this side.
    /// </summary>
    void Awake()
    {
        VRConfig.isServer = true;
        if (PlayerPrefs.HasKey("playmode"))
        {
            VRConfig.playmode = PlayerPrefs.GetInt("playmode");
        }
        else
        {
            PlayerPrefs.SetInt("playmode", 0);
            PlayerPrefs.Save();
            VRConfig.playmode = 0;
        }

        UnityEngine.XR.XRSettings.enabled = false;
    }

    /// <summary>
    /// The handlers registered here run when the manager dispatches a packet of that type.
    /// Listening does not begin until CBGetSSID calls StartServer.
    /// </summary>
    private void Start()
    {
        GameObject objServerMgr = new GameObject("ServerManager");
        m_serverMgr = objServerMgr.AddComponent<ServerManager>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (m_serverMgr != null)
        {
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_PING, this.OnReceiveReqPing);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_USER, this.OnReceiveReqUser);

            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_READY, this.OnReceiveReqReady);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_START, this.OnReceiveReqStart);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_SYNC, this.OnReceiveReqSync);

            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_STATUS, this.OnReceiveReqStatus);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_END, this.OnReceiveReqEnd);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_RESULT_ACTION, this.OnReceiveReqResultAction);

            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_HANDGRIP, this.OnReceiveReqHandGrip);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_HANDRELEASE, this.OnReceiveReqHandRelease);

            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_DIVIDE, this.OnReceiveReqDivide);
            m_serverMgr.RegisterProtocolHandler((int)PacketType.REQ_SWITCH, this.OnReceiveReqSwitch);


            // Connect and Disconnect arrive through OnEventHandling, which keeps m_members in step
            // with the sockets.
            m_serverMgr.RegisterEventHandler(this.OnEventHandling);
        }

        Init();

        m_updateMember = false;

        m_isEmulation = false;

        m_goNext = false;
    }
    /// <summary>
    /// Allocates the three pose slots. This must run before any sync packet, because
    /// OnReceiveReqSync writes into these arrays by index.
    /// </summary>
    void Init()
    {
        vecTrans = new Vector3[3];
        quatTrans = new Quaternion[3];
        for (int i = 0; i < 3; i++)
        {
            vecTrans[i] = new Vector3();
            quatTrans[i] = new Quaternion();
        }
    }
    void Update()
    {
        if (m_updateMember)
        {
            int i = 0;
            mainMenu.GetComponent<MainMenu>().resetUserlist();

            i = 0;
            // Only students with gameState 1 (named, not in a game) are shown. i counts only
            // those, and the loop stops after filling slot 2, so at most three appear. Example:
            // states 1, 2, 1 fill slots 0 and 1.
            foreach (KeyValuePair<int, MemberList> item in m_members)
            {
                if (item.Value.gameState != 1)
                {
                    continue;
                }

                mainMenu.GetComponent<MainMenu>().setUserinfo(i, item.Value.nickname, item.Key);

                if (i == 2)
                {
                    break;
                }

                i++;
            }
            m_updateMember = false;
        }

        if (m_isEmulation)
        {
            // Eases each transform toward its target, position at 15 × deltaTime and rotation at
            // 30 × deltaTime. At 60 fps that closes a quarter (15/60) of the position gap and half
            // (30/60) of the rotation gap each frame.
            for (int i = 0; i < trans.Length; i++)
            {
                trans[i].transform.position = Vector3.Lerp(trans[i].transform.position, vecTrans[i], Time.deltaTime * 15f);
                trans[i].transform.rotation = Quaternion.Lerp(trans[i].transform.rotation, quatTrans[i], Time.deltaTime * 30f);
            }

            // Clearing here lets the next sync packet be accepted.
            if (isSync)
            {
                isSync = false;
            }

        }
       
    }

    /// <summary>
    /// 디버그용 
    /// </summary>
    /// <param name="obj"></param>
    public void Debug_Print(object obj)
    {
        Debug.Log("obj : " + obj);

    }

    /// <summary>
    ///  system event
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
    }

    /// <summary>
    /// Shows the panel and its "window" child and puts msg into "window/Text"; both children must
    /// exist under popupPanel.
    /// </summary>
    private void ShowPopup(string msg)
    {
        popupPanel.SetActive(true);
        popupPanel.transform.Find("window").gameObject.SetActive(true);
        popupPanel.transform.Find("window/Text").GetComponent<Text>().text = msg;
    }

    /// <summary>
    /// Hides the whole panel, including whichever window was open.
    /// </summary>
    public void ClosePopup()
    {
        popupPanel.SetActive(false);
    }

    /// <summary>
    /// Starts the server through the same path as an SSID callback, using a fixed network name.
    /// </summary>
    public void OnStartServer()
    {
        CBGetSSID("lorvetix 6G");
    }

    /// <summary>
    /// StopServer UI event handler
    /// </summary>
    public void OnStopServer()
    {
        // Stops listening and drops every student record, so the list stays empty until new
        // connections arrive.
        m_serverMgr.StopServer();
        m_updateMember = false;
        m_members.Clear();
    }

    /// <summary>
    /// SSID 체크
    /// </summary>
    /// <param name="ssid"></param>
    public void CBGetSSID(String ssid)
    {
        // "None" means no Wi-Fi connection. The user is asked to connect first, and the server is
        // not started.
        if (ssid.Equals("None"))
        {
            ShowPopup("와이파이 접속 후 이용해주세요.");
            return;
        }

        // Starts listening, reports the SSID and this machine's IPv4 address to a web endpoint in
        // the background, and requests a list redraw.
        m_serverMgr.StartServer();
        StartCoroutine(SendServerAddress(ssid));
        m_updateMember = true;
    }

    /// <summary>
    /// node is ignored, and both overloads select by dictionary key no, throwing
    /// KeyNotFoundException if that student is gone. Copying userid into VRConfig.userid makes
    /// later scores in OnReceiveReqResultAction go to this student's key.
    /// </summary>
    public void OnSelectStudent(int node, int no)
    {
        Debug.Log("OnSelectStudent: no=" + no);
        m_selectNode = no;
        VRConfig.userid = m_members[no].userid;
    }
    public void OnSelectStudent(int no)
    {
        Debug.Log("OnSelectStudent: no=" + no);
        m_selectNode = no;
        VRConfig.userid = m_members[no].userid;
    }

    /// <summary>
    /// Sends the start packet to the selected student and records gameNo if the student is known.
    /// Unlike SendResStart, it leaves gameState unchanged and does not restart the local kitchen.
    /// </summary>
    public void GameStart(int no)
    {
        var pkBuf = PacketUtil.makeResponseStart(no);
        m_serverMgr.Send(m_selectNode, pkBuf);

        if (m_members.ContainsKey(m_selectNode))
        {
            m_members[m_selectNode].gameNo = no;
        }

        m_isEmulation = true;
    }

    /// <summary>
    /// Starts a lesson for the selected student. SendResStart sends the packet and restarts the
    /// local kitchen for that lesson, and then the console is swapped for the status screen with a
    /// waiting title.
    /// </summary>
    public void OnEmulation(int question)
    {
        SendResStart(question);

        objScene[(int)Scene.Console].SetActive(false);
        m_currentTraining = question;
        objScene[(int)Scene.Status].SetActive(true);
        txtStatusTitle.text = string.Format("게임 준비 중..");

        m_isEmulation = true;
    }

    /// <summary>
    /// 상태화면에서 OK 버튼 누르면 이벤트 리턴
    /// </summary>
    public void onStopGame()
    {
        // A stop packet goes out only if a lesson is running, but the screen returns to the
        // console either way.
        if (m_isEmulation)
        {
            var pkBuf = PacketUtil.makeResponseStop();
            m_serverMgr.Send(m_selectNode, pkBuf);

            m_isEmulation = false;
        }

        objScene[(int)Scene.Status].SetActive(false);
        objScene[(int)Scene.Console].SetActive(true);
    }

    /// <summary>
    /// 원격제어에서 EXIT 버튼 누르면 이벤트 리턴
    /// </summary>
    public void exitStudent()
    {
        // Returns to the monitor screen and redraws the list, because game states may have changed
        // during remote control.
        objScene[(int)Scene.Console].SetActive(false);
        objScene[(int)Scene.Monitor].SetActive(true);

        m_updateMember = true;
    }

    public void retryTraining()
    {
    }

    public void gotoList()
    {
    }

    /// <summary>
    /// Returns the first IPv4 address in the host's DNS entry and throws if the machine has none.
    /// SendServerAddress calls it twice, once for the log and once for the query.
    /// </summary>
    public static string GetIP()
    {
        IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return ip.ToString();  //il2cpp
            }
        }
        throw new System.Exception("No network adapters with an IPv4 address in the system!");
    }

    /// <summary>
    /// Coroutine that sends a GET with the ssid and ip query values and waits for it to finish.
    /// Only an error is acted on, by logging it.
    /// </summary>
    private IEnumerator SendServerAddress(string sid)
    {
        Debug.Log("SendServerAddress: sid=" + sid + " ip=" + GetIP());

        WWW www = new WWW("http://www.lorvetix.example/virtualkitchen/server.php?ssid=" + sid + "&ip=" + GetIP());
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error + " " + www.isDone);
        }
        else
        {
            if (www.isDone)
            {

            }
        }
    }


    /// <summary>
    /// handler back thread method
    /// </summary>
    public void OnEventHandling(int node, NetEventState state)
    {
        // Connect adds a record holding the node and its endpoint; Dictionary.Add throws if that
        // node is already present. Disconnect removes the record only if it exists. Both cases
        // request a list redraw.
        switch (state.type)
        {
            case NetEventType.Connect:
                {
                    MemberList info = new MemberList();
                    info.node = node;
                    info.endPoint = m_serverMgr.GetEndPoint(node);
                    m_members.Add(node, info);

                    m_updateMember = true;
                }
                break;

            case NetEventType.Disconnect:
                {
                    Debug.Log("Disconnect user: " + node);
                    if (m_members.ContainsKey(node))
                    {
                        m_members.Remove(node);
                        m_updateMember = true;
                    }

                }
                break;
        } // switch
    }



    /// <summary>
    /// Builds the playmode response and sends it to the given node.
    /// </summary>
    void SendResPlaymode(int node)
    {
        var pkBuf = PacketUtil.makeResponsePlaymode();
        m_serverMgr.Send(node, pkBuf);
    }

    /// <summary>
    /// Sets the selected student to state 2, which drops them from the ready list in Update, and
    /// records the lesson number before sending the start packet.
    /// </summary>
    void SendResStart(int sceneNo)
    {
        if (m_members.ContainsKey(m_selectNode))
        {
            m_members[m_selectNode].gameState = 2;
            m_members[m_selectNode].gameNo = sceneNo;
        }

        var pkBuf = PacketUtil.makeResponseStart(sceneNo);
        m_serverMgr.Send(m_selectNode, pkBuf);

        // The server's kitchen follows the student's lesson: the recipe's narration, then a new
        // kitchen where GameMgr.Restart starts the recipe (StartThema reads VRConfig.gameno).
        VRConfig.gameno = GameMgr.GetInstance().nCurThemaNo = sceneNo;
        GameMgr.GetInstance().LoadSound();
        GameMgr.GetInstance().Restart();
    }

    /// <summary>
    /// Reuses the received buffer: it overwrites the int at byte offset 4 with RES_PING and echoes
    /// the rest back unchanged to the same node.
    /// </summary>
    private void OnReceiveReqPing(int node, byte[] data)
    {
        PacketUtil.intToBytes(data, 4, (int)PacketType.RES_PING);
        m_serverMgr.Send(node, data);
    }

    /// <summary>
    /// The nickname is the 20 bytes at offset 8, decoded as UTF-8 with trailing NUL padding
    /// trimmed, and the student becomes state 1. Indexing m_members[node] directly requires the
    /// Connect event to have come first.
    /// </summary>
    private void OnReceiveReqUser(int node, byte[] data)
    {
        byte[] nickbuf = new byte[20];
        for (int i = 0; i < 20; i++)
        {
            nickbuf[i] = 0;
        }
        Buffer.BlockCopy(data, 8, nickbuf, 0, 20);
        m_members[node].gameState = 1;
        string nick = Encoding.UTF8.GetString(nickbuf);
        m_members[node].nickname = nick.Trim('\0');

        // 저장하기
        for (int i = 0; ; i++)
        {
            string key = string.Format("Stu{0}", i);
            if (!PlayerPrefs.HasKey(key))
            {
                PlayerPrefs.SetString(key, m_members[node].nickname);
                PlayerPrefs.Save();
                m_members[node].userid = key;
                break;
            }
            else
            {
                if (m_members[node].nickname.Equals(PlayerPrefs.GetString(key)))
                {
                    m_members[node].userid = key;
                    break;
                }
            }
        }

        // Confirms the registration to the student, then requests a redraw so the new name
        // appears.
        var pkBuf = PacketUtil.makeResponseUser();
        m_serverMgr.Send(node, pkBuf);

        m_updateMember = true;
    }

    private void OnReceiveReqReady(int node, byte[] data)
    {

    }

    private void OnReceiveReqStart(int node, byte[] data)
    {

    }

    /// <summary>
    /// Layout from offset 8: for each transform, 7 floats (position x,y,z then rotation x,y,z,w) =
    /// 28 bytes. With three transforms the index runs 8 → 92, skips one byte, and reads the grab
    /// flag at 93. BitConverter reads in machine byte order.
    /// </summary>
    private void OnReceiveReqSync(int node, byte[] data)
    {
        // Dropped while the previous pose is still waiting for Update to clear isSync.
        if (isSync)
        {
            return;
        }

        int index = 8;
        for (int i = 0; i < trans.Length; i++)
        {
            vecTrans[i].x = BitConverter.ToSingle(data, index);
            index += 4;
            vecTrans[i].y = BitConverter.ToSingle(data, index);
            index += 4;
            vecTrans[i].z = BitConverter.ToSingle(data, index);
            index += 4;

            //회전
            quatTrans[i].x = BitConverter.ToSingle(data, index);
            index += 4;
            quatTrans[i].y = BitConverter.ToSingle(data, index);
            index += 4;
            quatTrans[i].z = BitConverter.ToSingle(data, index);
            index += 4;
            quatTrans[i].w = BitConverter.ToSingle(data, index);
            index += 4;

        }
        index += 1;
        isTmpGrap = data[index] == 1;

        isSync = true;
    }

    /// <summary>
    /// student client status request
    /// </summary>
    private void OnReceiveReqStatus(int node, byte[] data)
    {
        if (m_isEmulation && m_members.ContainsKey(node))
        {
            int sceneStep = m_members[node].sceneStep = BitConverter.ToInt32(data, 8);
            m_members[node].sceneTry = BitConverter.ToInt32(data, 12);

            mainMenu.GetComponent<MainMenu>().DrawStepStatus(m_members[node].gameNo, sceneStep);
            GameMgr.GetInstance().PlaySound_Server(sceneStep);
        }

        var pkBuf = PacketUtil.makeResponseStatus();
        m_serverMgr.Send(node, pkBuf);
    }

    /// <summary>
    /// Sets the student to state 2, hides the status panel, shows the console, ends the lesson,
    /// replies, and requests a redraw; since state 2 is not 1, the student stays off the ready
    /// list.
    /// </summary>
    private void OnReceiveReqEnd(int node, byte[] data)
    {
        if (m_members.ContainsKey(node))
        {
            m_members[node].gameState = 2;
        }

        var pkBuf = PacketUtil.makeResponseEnd();

        userStatus.SetActive(false);
        objScene[(int)Scene.Console].SetActive(true);
        m_isEmulation = false;
        m_serverMgr.Send(node, pkBuf);

        m_updateMember = true;
    }

    /// <summary>
    /// Reads the success count (offset 8), failure count (offset 12) and end flag (byte 16) into
    /// GameMgr, then switches MainMenu to its result tab. It acts only during a lesson and for a
    /// known node.
    /// </summary>
    private void OnReceiveReqResultAction(int node, byte[] data)
    {
        if (m_isEmulation && m_members.ContainsKey(node))
        {
            GameMgr.GetInstance().nResult_Success = BitConverter.ToInt32(data, 8);
            GameMgr.GetInstance().nResult_Failed = BitConverter.ToInt32(data, 12);
            byte end_game = data[16];

            mainMenu.GetComponent<MainMenu>().OnGameResultTab();

            // On the final result the score is 100 − 3 × failures, floored at 0, written as three
            // digits and appended under "<userid>_Lang<gameno>". Example: 5 failures gives "085",
            // and a stored "100" becomes "100085"; 40 failures gives −20, so "000". The key uses
            // VRConfig.userid from OnSelectStudent, not the sender's record.
            if (end_game == 1)
            {
                string key = string.Format("{0}_Lang{1}", VRConfig.userid, VRConfig.gameno);
                Debug.Log("Finish : " + key);

                int point = 100 - GameMgr.GetInstance().nResult_Failed * 3;
                if (point < 0)
                {
                    point = 0;
                }
                string val = string.Format("{0:D3}", point);
                if (PlayerPrefs.HasKey(key))
                {
                    string str = PlayerPrefs.GetString(key);
                    str += val;
                    PlayerPrefs.SetString(key, str);
                }
                else
                {
                    PlayerPrefs.SetString(key, val);
                }
                PlayerPrefs.Save();
            }
        }

    }

    /// <summary>
    /// Layout: hand int at offset 8, name length at 12, UTF-8 name from 16. A length outside
    /// 1..(data.Length − 16) is rejected before copying. Nothing happens outside a lesson or for an
    /// unknown node.
    /// </summary>
    private void OnReceiveReqHandGrip(int node, byte[] data)
    {
        GameObject obj = null;
        if (m_isEmulation && m_members.ContainsKey(node))
        {
            int hand = BitConverter.ToInt32(data, 8);
            int nameLen = BitConverter.ToInt32(data, 12);
            Debug.Log("obj name: hand=" + hand + " len=" + nameLen);
            if (nameLen <= 0 || nameLen > data.Length - 16)
            {
                Debug.Log("Obj name error!");
                return;
            }

            byte[] name = new byte[nameLen];
            Buffer.BlockCopy(data, 16, name, 0, nameLen);
            string objname = Encoding.UTF8.GetString(name);
            Debug.Log("Grip Object=" + objname);
            // cabbage 자식 잡기
            if (objname.Equals("Cabbage_leaves"))
            {
                var children = GameObject.Find("Cook/Cook_Sandwich/Props/Cabbage").GetComponentsInChildren<Transform>();
                foreach (Transform ch in children)
                {
                    if ((ch.gameObject.GetComponent<Rigidbody>() != null) && ch.name.Equals(objname))
                    {
                        obj = ch.gameObject;
                        break;
                    }
                }
            }
            // cabbage 자식 잡기 끝
            else
            {
                // These short names are mapped to full hierarchy paths so Find hits that specific
                // object; any other name is passed to Find as sent.
                if (objname.Equals("Dish"))
                {
                    objname = "Cook/Cook_Steak/Interactive/Dish";
                }
                else if (objname.Equals("Ham"))
                {
                    objname = "Cook/Cook_Sandwich/Props/Ham/Ham";
                }
                else if (objname.Equals("Cheese"))
                {
                    objname = "Cook/Cook_Sandwich/Props/Cheese/Cheese";
                }
                obj = GameObject.Find(objname);
            }

            if (obj != null)
            {
                // Hides the server hand model, remembers the original parent, and attaches the
                // object to the hand transform so it follows the eased hand pose.
                if (hand == (int)HandType.LEFT)
                {
                    LeftHoldObj = obj;
                    trans[1].transform.Find("Hand(L)_Server").gameObject.SetActive(false);

                    LeftParent = LeftHoldObj.transform.parent.gameObject;
                    LeftHoldObj.transform.SetParent(trans[1].transform);

                    // Only names containing "knife" or "Ladle" (case-sensitive) get a fixed grip
                    // offset. Other objects keep the world pose they had when SetParent attached
                    // them.
                    if (objname.Contains("knife"))
                    {
                        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
                        Quaternion rot = Quaternion.Euler(0f, 90f, -90f);
                        LeftHoldObj.transform.localPosition = pos;
                        LeftHoldObj.transform.localRotation = rot;
                    }
                    else if (objname.Contains("Ladle"))
                    {
                        Vector3 pos = new Vector3(-0.017f, 0.0041f, -0.0252f);
                        Quaternion rot = Quaternion.Euler(4.338f, 0f, 0f);
                        LeftHoldObj.transform.localPosition = pos;
                        LeftHoldObj.transform.localRotation = rot;
                    }

                    // The Rigidbody is made kinematic so physics stops moving it while it rides on
                    // the hand; the object must have a Rigidbody.
                    GameMgr.GetInstance().PickUp(LeftHoldObj, (int)HandType.LEFT);
                    LeftHoldObj.GetComponent<Rigidbody>().isKinematic = true;
                }
                else
                {
                    RightHoldObj = obj;
                    trans[2].transform.Find("Hand(R)_Server").gameObject.SetActive(false);

                    RightParent = RightHoldObj.transform.parent.gameObject;
                    RightHoldObj.transform.SetParent(trans[2].transform);

                    if (objname.Contains("knife"))
                    {
                        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
                        Quaternion rot = Quaternion.Euler(0f, 90f, -90f);
                        RightHoldObj.transform.localPosition = pos;
                        RightHoldObj.transform.localRotation = rot;
                    }
                    else if (objname.Contains("Ladle"))
                    {
                        Vector3 pos = new Vector3(-0.017f, 0.0041f, -0.0252f);
                        Quaternion rot = Quaternion.Euler(4.338f, 0f, 0f);
                        RightHoldObj.transform.localPosition = pos;
                        RightHoldObj.transform.localRotation = rot;
                    }

                    GameMgr.GetInstance().PickUp(RightHoldObj, (int)HandType.RIGHT);
                    RightHoldObj.GetComponent<Rigidbody>().isKinematic = true;
                }
            }
            else
            {
                Debug.Log("not found object");
            }
        }
    }

    /// <summary>
    /// Layout after the hand int at 8: position (12–20), rotation (24–36), velocity (40–48) and
    /// angular velocity (52–60), 13 floats needing at least 64 bytes. It returns early when that
    /// hand holds nothing.
    /// </summary>
    private void OnReceiveReqHandRelease(int node, byte[] data)
    {
        if (m_isEmulation && m_members.ContainsKey(node))
        {
            int hand = BitConverter.ToInt32(data, 8);
            if ((hand == (int)HandType.LEFT ? LeftHoldObj : RightHoldObj) == null)
            {
                return;
            }
            Vector3 pos;
            Quaternion rot;
            Vector3 vel;
            Vector3 avel;
            pos.x = BitConverter.ToSingle(data, 12);
            pos.y = BitConverter.ToSingle(data, 16);
            pos.z = BitConverter.ToSingle(data, 20);
            rot.x = BitConverter.ToSingle(data, 24);
            rot.y = BitConverter.ToSingle(data, 28);
            rot.z = BitConverter.ToSingle(data, 32);
            rot.w = BitConverter.ToSingle(data, 36);
            vel.x = BitConverter.ToSingle(data, 40);
            vel.y = BitConverter.ToSingle(data, 44);
            vel.z = BitConverter.ToSingle(data, 48);
            avel.x = BitConverter.ToSingle(data, 52);
            avel.y = BitConverter.ToSingle(data, 56);
            avel.z = BitConverter.ToSingle(data, 60);

            // Shows the hand model again, puts the object back under its original parent, and
            // applies the student's pose and velocities so it lands and moves as on the student
            // side. Clearing the hand reference means a second release for that hand is ignored.
            if (hand == (int)HandType.LEFT)
            {
                trans[1].transform.Find("Hand(L)_Server").gameObject.SetActive(true);

                LeftHoldObj.transform.SetParent(LeftParent.transform);

                LeftHoldObj.transform.position = pos;
                LeftHoldObj.transform.rotation = rot;
                LeftHoldObj.GetComponent<Rigidbody>().velocity = vel;
                LeftHoldObj.GetComponent<Rigidbody>().angularVelocity = avel;

                LeftHoldObj.GetComponent<Rigidbody>().isKinematic = false;
                LeftHoldObj = null;
            }
            else
            {
                trans[2].transform.Find("Hand(R)_Server").gameObject.SetActive(true);

                RightHoldObj.transform.SetParent(RightParent.transform);

                RightHoldObj.transform.position = pos;
                RightHoldObj.transform.rotation = rot;
                RightHoldObj.GetComponent<Rigidbody>().velocity = vel;
                RightHoldObj.GetComponent<Rigidbody>().angularVelocity = avel;

                RightHoldObj.GetComponent<Rigidbody>().isKinematic = false;
                RightHoldObj = null;
            }
        }
    }

    /// <summary>
    /// Only objid 1 acts, broadcasting Devide_Object to the tomato board clone and its children;
    /// other ids are only logged.
    /// </summary>
    private void OnReceiveReqDivide(int node, byte[] data)
    {
        int objid = BitConverter.ToInt32(data, 8);
        Debug.Log("REQ_DIVIDE: objid=" + objid);

        if (objid == 1)
        {
            GameObject.Find("tomato_on_board(Clone)").transform.BroadcastMessage("Devide_Object", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Juice Machine & STove 
    /// </summary>
    void OnReceiveReqSwitch(int node, byte[] data)
    {
        int target = BitConverter.ToInt32(data, 8);
        int on = BitConverter.ToInt32(data, 12);

        if (target == 1)
        {
            GameObject.Find("Cook/Cook_Juice/blender/blender_dial").transform.SendMessage("handleSwitch", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == 2)
        {
            GameObject.Find("Cook/Cook_Ramen/Interactive/Gasrange/Gasrange_Switch").transform.SendMessage("handleSwitch", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == 3)
        {
            GameObject.Find("Cook/Cook_Steak/Interactive/Gasrange/Meat_Gasrange_Switch").transform.SendMessage("handleSwitch", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == (int)RecvProtocol.Protocol_Server_Sound)
        {
            GameObject.Find("Cook/Cook_Ramen/Drop/Pot").transform.SendMessage("OnServer_Noodle", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == (int)RecvProtocol.Protocol_Server_Position)
        {
            GameObject.Find("Cook/Cook_Ramen/Drop/Pot").transform.SendMessage("OnServer_Ladle", SendMessageOptions.DontRequireReceiver);
        }

        // Ramen 
        else if (target == 6)
        {
            GameObject.Find("Cook/Cook_Ramen/Dynamic/Bowl").transform.SendMessage("Server_DrawContents", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == (int)RecvProtocol.Protocol_Server_HandObject)
        {
            GameObject.Find("Cook/Cook_Ramen").transform.SendMessage("Server_TrayBowls", SendMessageOptions.DontRequireReceiver);
        }

        // steak
        else if (target == (int)Event_Type.Steak_Drop_Dish)
        {
            GameObject.Find("Cook/Cook_Steak/DropObject/Dish").transform.SendMessage("Server_Steak_Dish", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == (int)Event_Type.Steak_Drop_Pan)
        {
            GameObject.Find("Cook/Cook_Steak/DropObject/Pan").transform.SendMessage("Server_Steak_Pan", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == 9)
        {
            GameObject.Find("Cook/Cook_Steak/DropObject/Dish").transform.SendMessage("Server_Steak_To_Dish", SendMessageOptions.DontRequireReceiver);
        }

        // juice
        else if (target == 10)
        {
            GameObject.Find("Cook/Cook_Juice").transform.SendMessage("Server_Cup_Tray", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == 11)
        {
            Debug.Log("11");
            GameObject.Find("Cook/Cook_Juice").transform.SendMessage("Server_Blender_Cup", SendMessageOptions.DontRequireReceiver);
        }
        else if (target == (int)Define.OBJECT_SWITCH_TYPE.BLENDER)
        {
            GameObject.Find("Cook/Cook_Juice").transform.SendMessage("Server_Blender_Reposit", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Fallback: sends Set_juice to the tray cup, and hides a blender_water child in
            // whatever either hand is holding.
            GameObject.Find("Cook/glass_cup_on_tray_juice(Clone)").transform.SendMessage("Set_juice", SendMessageOptions.DontRequireReceiver);

            if (RightHoldObj != null && RightHoldObj.transform.Find("blender_water") != null)
            {
                RightHoldObj.transform.Find("blender_water").gameObject.SetActive(false);
            }
            if (LeftHoldObj != null && LeftHoldObj.transform.Find("blender_water") != null)
            {
                LeftHoldObj.transform.Find("blender_water").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Clears a hand whose held object has this name and shows its hand model again. Unlike the
    /// release packet, it does not restore the parent or Rigidbody state.
    /// </summary>
    public void ReleaseHand(string objname)
    {
        if (LeftHoldObj != null && LeftHoldObj.name.Equals(objname))
        {
            trans[1].transform.Find("Hand(L)_Server").gameObject.SetActive(true);
            LeftHoldObj = null;
        }
        if (RightHoldObj != null && RightHoldObj.name.Equals(objname))
        {
            trans[2].transform.Find("Hand(R)_Server").gameObject.SetActive(true);
            RightHoldObj = null;
        }
    }


    public void OnSetting()
    {
    }

    /// <summary>
    /// Four-tab settings popup. For the chosen tab, its button is hidden and its Menu and Set
    /// panels are shown while the other three tabs are reset. Tab 0 reflects playmode 0–2 versus
    /// 3–5. Tab 1 reflects the option within the group: 0/3 item 1, 1/4 item 2, 2/5 item 3.
    /// </summary>
    void SetTab()
    {
        if (m_tab == 0)
        {
            popupPanel.transform.Find("SettingPopup2/Bg/Btn1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn4").gameObject.SetActive(true);

            popupPanel.transform.Find("SettingPopup2/Bg/Menu1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu4").gameObject.SetActive(false);

            popupPanel.transform.Find("SettingPopup2/Bg/Set1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Set2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set4").gameObject.SetActive(false);

            if (VRConfig.playmode < 3)
            {
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item1/On").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item1/OnBtn").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item2/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item2/OnBtn").gameObject.SetActive(true);
            }
            else
            {
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item1/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item1/OnBtn").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item2/On").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set1/Item2/OnBtn").gameObject.SetActive(false);
            }
        }
        else if (m_tab == 1)
        {
            popupPanel.transform.Find("SettingPopup2/Bg/Btn1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn4").gameObject.SetActive(true);

            popupPanel.transform.Find("SettingPopup2/Bg/Menu1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu4").gameObject.SetActive(false);

            popupPanel.transform.Find("SettingPopup2/Bg/Set1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Set3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set4").gameObject.SetActive(false);

            if (VRConfig.playmode == 0 || VRConfig.playmode == 3)
            {
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/On").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/OnBtn").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/OnBtn").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/OnBtn").gameObject.SetActive(true);
            }
            else if (VRConfig.playmode == 1 || VRConfig.playmode == 4)
            {
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/OnBtn").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/On").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/OnBtn").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/OnBtn").gameObject.SetActive(true);
            }
            else
            {
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item1/OnBtn").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/On").gameObject.SetActive(false);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item2/OnBtn").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/On").gameObject.SetActive(true);
                popupPanel.transform.Find("SettingPopup2/Bg/Set2/Item3/OnBtn").gameObject.SetActive(false);
            }

        }
        else if (m_tab == 2)
        {
            popupPanel.transform.Find("SettingPopup2/Bg/Btn1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn4").gameObject.SetActive(true);

            popupPanel.transform.Find("SettingPopup2/Bg/Menu1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu4").gameObject.SetActive(false);

            popupPanel.transform.Find("SettingPopup2/Bg/Set1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Set4").gameObject.SetActive(false);

            // The license text starts hidden each time this tab opens.
            popupPanel.transform.Find("SettingPopup2/Bg/Set3/LicenseTxt").gameObject.SetActive(false);
        }
        else
        {
            popupPanel.transform.Find("SettingPopup2/Bg/Btn1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup2/Bg/Btn4").gameObject.SetActive(false);

            popupPanel.transform.Find("SettingPopup2/Bg/Menu1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Menu4").gameObject.SetActive(true);

            popupPanel.transform.Find("SettingPopup2/Bg/Set1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup2/Bg/Set4").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Stores the tab index and redraws; any value other than 0–2 shows the fourth tab.
    /// </summary>
    public void OnChangeTab(int no)
    {
        m_tab = no;
        SetTab();
    }
    /// <summary>
    /// Same playmode reading as SetTab, for the SettingPopup layout: MenuBtn1/2 and Menu1/2 show
    /// the group, and MenuBtn3–5 and Menu3–5 show the option.
    /// </summary>
    void SetPlayerMode()
    {
        if (VRConfig.playmode < 3)
        {
            popupPanel.transform.Find("SettingPopup/MenuBtn1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/MenuBtn2").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu2").gameObject.SetActive(false);
        }
        else
        {
            popupPanel.transform.Find("SettingPopup/MenuBtn1").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/MenuBtn2").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu1").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu2").gameObject.SetActive(true);
        }

        if (VRConfig.playmode == 0 || VRConfig.playmode == 3)
        {
            popupPanel.transform.Find("SettingPopup/MenuBtn3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/MenuBtn4").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/MenuBtn5").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu4").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu5").gameObject.SetActive(false);
        }
        else if (VRConfig.playmode == 1 || VRConfig.playmode == 4)
        {
            popupPanel.transform.Find("SettingPopup/MenuBtn3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/MenuBtn4").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/MenuBtn5").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu4").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/Menu5").gameObject.SetActive(false);
        }
        else
        {
            popupPanel.transform.Find("SettingPopup/MenuBtn3").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/MenuBtn4").gameObject.SetActive(true);
            popupPanel.transform.Find("SettingPopup/MenuBtn5").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu3").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu4").gameObject.SetActive(false);
            popupPanel.transform.Find("SettingPopup/Menu5").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Switches group while keeping the option: no 0 subtracts 3 (floor 0), and anything else adds
    /// 3 (cap 5). Example: 1 becomes 4 and 4 becomes 1; 5 plus 3 is 8, capped to 5. The result is
    /// saved and the tabs redrawn.
    /// </summary>
    public void Setting1(int no)
    {
        if (no == 0)
        {
            VRConfig.playmode -= 3;
            if (VRConfig.playmode < 0)
            {
                VRConfig.playmode = 0;
            }
        }
        else
        {
            VRConfig.playmode += 3;
            if (VRConfig.playmode > 5)
            {
                VRConfig.playmode = 5;
            }
        }
        PlayerPrefs.SetInt("playmode", VRConfig.playmode);
        PlayerPrefs.Save();

        SetTab();
    }
    /// <summary>
    /// Sets the option within the current group: no 0, 1 or any other value gives 0, 1, 2 below 3,
    /// or 3, 4, 5 otherwise. Example: playmode 4 with no 2 becomes 5.
    /// </summary>
    public void Setting2(int no)
    {
        if (no == 0)
        {
            if (VRConfig.playmode < 3)
            {
                VRConfig.playmode = 0;
            }
            else
            {
                VRConfig.playmode = 3;
            }
        }
        else if (no == 1)
        {
            if (VRConfig.playmode < 3)
            {
                VRConfig.playmode = 1;
            }
            else
            {
                VRConfig.playmode = 4;
            }
        }
        else
        {
            if (VRConfig.playmode < 3)
            {
                VRConfig.playmode = 2;
            }
            else
            {
                VRConfig.playmode = 5;
            }
        }
        PlayerPrefs.SetInt("playmode", VRConfig.playmode);
        PlayerPrefs.Save();

        SetTab();
    }

    public void OnHelp()
    {
    }
    /// <summary>
    /// Page buttons keep m_help within 0..5 and redraw the help page after each press.
    /// </summary>
    public void OnLeftBtn()
    {
        if (m_help > 0)
        {
            m_help -= 1;
        }

        SetHelpPage();
    }
    public void OnRightBtn()
    {
        if (m_help < 5)
        {
            m_help += 1;
        }
        SetHelpPage();
    }
    void SetHelpPage()
    {
    }

    public void OnGrap()
    {
    }

    /// <summary>
    /// Only requests a list redraw, so students whose state changed during the course are shown
    /// correctly.
    /// </summary>
    public void OnExitCourse()
    {
        m_updateMember = true;
    }
    /// <summary>
    /// Drops every student record and stops listening. Unlike OnStopServer, it leaves
    /// m_updateMember unchanged.
    /// </summary>
    public void OnExitServer()
    {
        m_members.Clear();
        m_serverMgr.StopServer();
    }


    /// <summary>
    /// After the "Main" scene loads, mainMenu is re-bound to the object named "Canvas", because
    /// Update and several handlers reach MainMenu through it. m_ChangeScene is cleared for any
    /// scene.
    /// </summary>
    public void LoadSceneFinished(string sceneName)
    {
        Debug.Log("ClassServer: LoadSceneFinished - " + sceneName);

        m_ChangeScene = false;
        if (sceneName.Equals("Main"))
        {
            mainMenu = GameObject.Find("Canvas");

        }
        else
        {

        }

    }
}
