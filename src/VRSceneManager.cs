/*
 * Keeps one network session alive across scene loads and connects the UI to it. Each frame while
 * connected, it drains received data, checks each packet's header, and dispatches the packet by
 * type to handlers registered in Start. When not acting as server it sends pings, and it
 * disconnects once 30 seconds pass without a ping reply. When a session that was online drops, it
 * returns the UI to the menu. The public Game methods build request packets with PacketUtil and
 * send them. Connecting runs GetAddress, then ConnectToServer, which sends the user packet.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using Valve.Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using NativeWifi;

public class VRSceneManager : MonoBehaviour {
    public GameObject _trainingSet1;
    public GameObject _trainingSet2;
    private GameObject overlay;

    private NetworkManager m_networkMgr;
    /// <summary>
    /// The 10 KB receive buffer is reused for every read, so handlers are given copies rather than
    /// this array.
    /// </summary>
    private byte[] m_packet = new byte[1024 * 10];
    /// <summary>
    /// Seconds since the last ping reply; only OnReceiveResPing resets it before the 30-second
    /// limit.
    /// </summary>
    private float m_restime;
    /// <summary>
    /// Countdown to the next ping; the first fires about 3 seconds after connecting and later ones
    /// every 5 seconds.
    /// </summary>
    private float m_pingTime = 3f;
    /// <summary>
    /// Set once a connection succeeds; it separates a dropped session from never having connected.
    /// </summary>
    private bool m_isOnline;
    private string sSceneName = string.Empty;

    private bool isFirst;
    private UI_TouchEvent uiCanvas;
    private int nPingCount;

    public enum ServerMsg { Connect, Waiting, Failed };

    /// <summary>
    /// Maps a packet type code to its handler; types without an entry are dropped in Update.
    /// </summary>
    private Dictionary<int, ProtocolHandler> m_notifier = new Dictionary<int, ProtocolHandler>();

    public delegate void ProtocolHandler(byte[] data);

    private void Awake() {
        m_networkMgr = new NetworkManager();
        uiCanvas = GetComponent<UI_TouchEvent>();

        // Keeps this object, and so its NetworkManager and open socket, alive when stopTraining
        // loads another scene.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start() {
        // Only the ping, user, ready, start, status and stop responses are registered.
        m_notifier.Add((int)PacketType.RES_PING, new ProtocolHandler(OnReceiveResPing));
        m_notifier.Add((int)PacketType.RES_USER, new ProtocolHandler(OnReceiveResUser));
        m_notifier.Add((int)PacketType.RES_READY, new ProtocolHandler(OnReceiveResReady));
        m_notifier.Add((int)PacketType.RES_START, new ProtocolHandler(OnReceiveResStart));
        m_notifier.Add((int)PacketType.RES_STATUS, new ProtocolHandler(OnReceiveResStatus));
        m_notifier.Add((int)PacketType.RES_STOP, new ProtocolHandler(OnReceiveResStop));

        m_isOnline = false;
        m_pingTime = 3f;

        VRConfig.macaddr = VRConfig.GetMacAddress();
    }

    // Update is called once per frame
    void Update() {
        if(Input.GetKey(KeyCode.Escape)) {
            Application.Quit();
        }
        
        if(m_networkMgr.IsConnected()) {
            int nRead;
            // Reads until Receive returns 0 or -1; each read is handled as one packet whose header
            // begins at byte 0.
            while((nRead = m_networkMgr.Receive(ref m_packet)) > 0) {
                // Fewer than 8 bytes cannot hold the length and type fields.
                if(nRead < 8) {
                    continue;
                }
                // BitConverter reads in host order, matching PacketUtil's little-endian header on
                // little-endian hosts.
                int size = BitConverter.ToInt32(m_packet, 0);
                int protcol = BitConverter.ToInt32(m_packet, 4);
                // The declared size must cover at least the header and fit in both the bytes read
                // and the buffer; a read of 20 bytes declaring 24 is skipped.
                if(size < 8 || size > nRead || size > m_packet.Length) {
                    continue;
                }
                ProtocolHandler handler;
                if(!m_notifier.TryGetValue(protcol, out handler)) {
                    continue;
                }
                // The copy is cut to the declared size, so handlers can check data.Length against
                // their payload.
                byte[] b = new byte[size];
                Buffer.BlockCopy(m_packet, 0, b, 0, size);

                handler(b);
            }
            m_pingTime -= Time.deltaTime;
            // Adding 5 rather than resetting keeps the interval steady when a frame overshoots
            // zero.
            if(VRConfig.isServer == false && m_pingTime < 0f) {
                m_pingTime += 5f;
                SendPing();
            }
            m_restime += Time.deltaTime;
            // The timer is reset after disconnecting, so a later session starts counting from
            // zero.
            if(m_restime >= 30f) {
                m_networkMgr.Disconnect();
                m_restime = 0f;
            }
        }
        else {
            // The flag is cleared before moving to the menu, so the switch happens once per
            // dropped session.
            if(m_isOnline == true) {
                Debug.Log("connection 끊김..");
                m_isOnline = false;
                uiCanvas.OnMove_Menu();
            }
        }
    }

    IEnumerator startTraining(int no) {
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator stopTraining() {
        yield return new WaitForSeconds(1.0f);
        
        yield return new WaitForSeconds(1.0f);

        // Loads the study scene after a two-second wait; this object survives the load because of
        // DontDestroyOnLoad.
        SceneManager.LoadScene("study");
    }

    public static string GetStringForSSID(Wlan.Dot11Ssid ssid) {
        // Only the first SSIDLength bytes of the fixed SSID array are decoded, as ASCII.
        return Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
    }

    public static void GetSSID() {
        WlanClient client = new WlanClient();
        // For each wireless interface, logs visible networks that use WEP, reads the stored
        // profiles, then registers a profile built from the XML template and asks the interface to
        // connect with it by name.
        foreach(WlanClient.WlanInterface wlanIface in client.Interfaces) {
            Wlan.WlanAvailableNetwork[] networks = wlanIface.GetAvailableNetworkList(0);
            foreach(Wlan.WlanAvailableNetwork network in networks) {
                if(network.dot11DefaultCipherAlgorithm == Wlan.Dot11CipherAlgorithm.WEP) {
                    Debug.Log(string.Format("Found WEP network with SSID {0}.", GetStringForSSID(network.dot11Ssid)));
                }
            }

            // Get current profiles
            Wlan.WlanProfileInfo[] profileInfos = wlanIface.GetProfiles();

            foreach(Wlan.WlanProfileInfo profileInfo in profileInfos) {
                string name = profileInfo.profileName;
                string xml = wlanIface.GetProfileXml(profileInfo.profileName);
            }

            // Create a new profile
            String ProfileName = "Cheesecake";
            String MacAddress = "52544131303235572D454137443638";
            String Key = "YOUR_WIFI_KEY";

            string SettingXML = string.Format("<?xml version=\"1.0\"?><WLANProfile xmlns=\"http://www.microsoft.com/networking/WLAN/profile/v1\"><name>{0}</name><SSIDConfig><SSID><hex>{1}</hex><name>{0}</name></SSID></SSIDConfig><connectionType>ESS</connectionType><MSM><security><authEncryption><authentication>open</authentication><encryption>WEP</encryption><useOneX>false</useOneX></authEncryption><sharedKey><keyType>networkKey</keyType><protected>false</protected><keyMaterial>{2}</keyMaterial></sharedKey><keyIndex>0</keyIndex></security></MSM></WLANProfile>", ProfileName, MacAddress, Key);

            wlanIface.SetProfile(Wlan.WlanProfileFlags.AllUser, SettingXML, true);
            wlanIface.Connect(Wlan.WlanConnectionMode.Profile, Wlan.Dot11BssType.Any, ProfileName); 
        }
    }

    public static string GetIP() {
        string strHostName = Dns.GetHostName();
        IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
        IPAddress[] addr = ipEntry.AddressList;

        // Returns the last entry of the resolved address list, whose order depends on the
        // resolver; an empty list throws.
        return addr[addr.Length - 1].ToString();
    }

    private void SendUser() {
        byte[] b = PacketUtil.makeRequestUser(VRConfig.macaddr);
        m_networkMgr.Send(b, b.Length);
    }

    /// <summary>
    /// Each Game sender wraps one PacketUtil builder and sends the whole packet; Send's -1 on
    /// failure is not passed back to the caller.
    /// </summary>
    public void GameReady() {
        byte[] b = PacketUtil.makeRequestReady();
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameStart(int game) {
        byte[] b = PacketUtil.makeRequestStart(game);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameSync(byte[] data) {
        byte[] b = PacketUtil.makeRequestSync(data);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameStatus(int sceneStep, int sceneTry) {
        byte[] b = PacketUtil.makeRequestStatus(sceneStep, sceneTry);
        int result = m_networkMgr.Send(b, b.Length);
        // Sending a status restarts the ping countdown at 3 seconds and postpones the next ping.
        m_pingTime = 3f;
    }

    public void GameHandGrip(string objname, int hand) {
        Debug.Log("GameHandGrip: objname=" + objname + " hand=" + hand); 
        byte[] b = PacketUtil.makeRequestHandGrip(objname, hand);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameHandRelease(int hand, Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity) {
        byte[] b = PacketUtil.makeRequestHandRelease(hand, position, rotation, velocity, angularVelocity);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameDivide(int objid) {
        byte[] b = PacketUtil.makeRequestDivide(objid);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameSwitch(int objid, int on) {
        byte[] b = PacketUtil.makeRequestSwitch(objid, on);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void GameResultAction(int successCnt, int failCnt, bool state) {
        byte[] b = PacketUtil.makeRequestResultAction(successCnt, failCnt, state);
        int result = m_networkMgr.Send(b, b.Length);
    }

    public void StudyRestart(int successCnt, int failCnt) {
        byte[] b = PacketUtil.makeRequestReStart(successCnt, failCnt);
        int result = m_networkMgr.Send(b, b.Length);
    }

    private byte[] EncodeImage(Texture2D source) {
        return source.EncodeToJPG();
    }

    public void GameEnd() {
        byte[] b = PacketUtil.makeRequestEnd();
        int result = m_networkMgr.Send(b, b.Length);
    }

	private void SendPing(){
		byte[] b = PacketUtil.makeRequestPing();
		int result = m_networkMgr.Send(b, b.Length);
	}

	/// <summary>
	/// A reply shorter than 16 bytes lacks the tick field and is ignored.
	/// </summary>
	private void OnReceiveResPing(byte[] data){
		if(data.Length < 16) {
			return;
		}
		// Reads the ticks at offset 8, where the ping builders write them.
		long sentTicks = BitConverter.ToInt64(data, 8);
		long elapsedTicks = DateTime.Now.Ticks - sentTicks;
		TimeSpan roundTrip = new TimeSpan(elapsedTicks);

        // This reset is what keeps the 30-second check in Update from disconnecting.
        m_restime = 0f;
	}

    private void OnReceiveResUser(byte[] data) {
        Debug.Log("RES_USER: ");
    }

    private void OnReceiveResReady(byte[] data) {
        Debug.Log("RES_READY: received");
    }

    /// <summary>
    /// A packet shorter than 12 bytes has no scene number and is ignored.
    /// </summary>
    private void OnReceiveResStart(byte[] data) {
        if(data.Length < 12) {
            return;
        }
        int sceneNo = BitConverter.ToInt32(data, 8);

        Debug.Log("RES_START: sceneNo=" + sceneNo);

        // The UI is reset before the scene number is applied to it.
        uiCanvas.InitUI();
        uiCanvas.OnSelectRecipe(sceneNo);

        // Enables the NetworkMgr component on this same object only after the start response
        // arrives.
        GetComponent<NetworkMgr>().enabled = true;
    }

    private void OnReceiveResStatus(byte[] data) {
    }

    private void OnReceiveResEnd(byte[] data) {
    }

    private void OnReceiveResStop(byte[] data) {
        Debug.Log("RES_STOP: ");
        // DisconnectToServer clears m_isOnline first, so Update does not also call OnMove_Menu for
        // this disconnect.
        DisconnectToServer();
        uiCanvas.OnMove_Menu();
    }

    private void OnReceiveResNext(byte[] data) {
    }

    public void GetAddress() {
        StartCoroutine(GetServerAddress());
    }

    public void ConnectToServer() {
        // The UI shows the connecting message first, then either the failed or the waiting
        // message, depending on the result.
        uiCanvas.DrawServerMsg((int)ServerMsg.Connect);
        
        // Uses whatever VRConfig.serverip holds, which GetServerAddress fills from the lookup
        // response.
        bool result = m_networkMgr.Connect(VRConfig.serverip);
        if(result == false) {
            uiCanvas.DrawServerMsg((int)ServerMsg.Failed);
        }
        else {
            uiCanvas.DrawServerMsg((int)ServerMsg.Waiting);
            // The user packet is sent only after a successful connect, and it carries the MAC
            // address read in Start.
            m_isOnline = true;
            nPingCount = 0;
            SendUser();
        }
    }

    public bool IsConnecting() {
        return m_isOnline;
    }

    public void DisconnectToServer() {
        // Clearing the flag first makes the next Update see an intentional close, so it does not
        // move to the menu.
        m_isOnline = false;
        m_networkMgr.Disconnect();
    }

    /// <summary>
    /// Fetches the server address over HTTP, then connects on the main thread once the request
    /// completes.
    /// </summary>
    IEnumerator GetServerAddress() {
        WWW www = new WWW("http://www.server-lookup.example/virtualkitchen/srv_canada.php?ssid=lorvetix 6G");

        yield return www;

        // On error, the address is left unchanged and no connection is attempted.
        if(!string.IsNullOrEmpty(www.error)) {
            Debug.Log(www.error + " " + www.isDone);
        }
        else {
            if(www.isDone == true) {
                // The response text is trimmed so that surrounding whitespace or a trailing
                // newline does not end up in the address.
                VRConfig.serverip = www.text.Trim();
                ConnectToServer();
            }
        }
    }
}
