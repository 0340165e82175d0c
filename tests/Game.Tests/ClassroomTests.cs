using System;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class ClassroomTests
    {
        [Fact]
        public void S1_G17_TheStudentFindsTheServerConnectsIsListedAndIsDroppedAfterThirtySilentSeconds()
        {
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                room.Server.Enter();
                Assert.True(Play.Shown("Canvas/Monitor/User0"));
                string name = Play.Find("Canvas/Monitor/User0/Name").GetComponent<UnityEngine.UI.Text>().text;
                Assert.Equal(name, PlayerPrefs.GetString("Stu0"));

                // Pings keep the connection past thirty seconds while the server answers.
                room.Wait(35);
                room.Client.Enter();
                Assert.Equal("Waiting for command..", Play.Find("Player_Canvas/UI/Online/ServerMsg").GetComponent<TMPro.TMP_Text>().text);

                // Thirty seconds without an answer drop the client, and the server removes it.
                room.Wait(31, serverRuns: false);
                room.Wait(1.5f);
                room.Client.Enter();
                Assert.Equal("Server disconnected", Play.Find("Player_Canvas/UI/Online/ServerMsg").GetComponent<TMPro.TMP_Text>().text);
                room.Server.Enter();
                Assert.False(Play.Shown("Canvas/Monitor/User0"));
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                room.Close();
            }
        }

        [Fact]
        public void S4_TheServerSettingsChooseThePlayModeAndKeepIt()
        {
            Play.Start(Host.Scenes.Server);
            const string Set = "Canvas/Popup/SettingPopup2/Bg/";
            Play.Do("click Canvas/Title/BtnSetting", "wait 0.1");
            Assert.True(Play.Shown(Set + "Set1/Item1/On"));
            Assert.False(Play.Shown(Set + "Set1/Item2/On"));
            Play.Do("click " + Set + "Set1/Item2/OnBtn", "click " + Set + "Btn2", "click " + Set + "Set2/Item2/OnBtn", "wait 0.1");
            Assert.Equal(4, VRConfig.playmode);
            Assert.True(Play.Shown(Set + "Set2/Item2/On"));
            Assert.False(Play.Shown(Set + "Set1"));

            Play.Start(Host.Scenes.Server, keepSettings: true);
            Assert.Equal(4, PlayerPrefs.GetInt("playmode"));
            Assert.Equal(4, VRConfig.playmode);
            Play.Do("click Canvas/Title/BtnSetting", "wait 0.1");
            Assert.True(Play.Shown(Set + "Set1/Item2/On"));
            Assert.False(Play.Shown(Set + "Set1/Item1/On"));
        }

        [Fact]
        public void S2_TheTeacherStartsTheLessonSeesItsStepAndResultAndStopsIt()
        {
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                room.AtServer("click Canvas/Monitor/User0", "click Canvas/Console/Recipe0");
                Assert.True(room.Until(() => { room.Client.Enter(); return VRConfig.gamemode == 0 && GameMgr.GetInstance().nCurStepNo == 1; }, 10));
                Assert.True(Play.Find("Player_Canvas/UI").GetComponent<NetworkMgr>().enabled);
                room.AtClient("move head 0.3 1.5 4.6");
                room.Wait(1);
                room.Server.Enter();
                Assert.True(Vector3.Distance(new Vector3(0.3f, 1.5f, 4.6f), Play.Find("StudentHead").transform.position) < 0.01f);
                Assert.True(Play.Shown("Canvas/Status"));

                // The lesson reports its step and its result, as SoundMgr and GameMgr do.
                room.Client.Enter();
                Play.Find("Player_Canvas/UI").GetComponent<VRSceneManager>().GameStatus(2, 0);
                room.Wait(0.2f);
                room.Server.Enter();
                Assert.Equal("Pre_Tomato - Step 2", Play.Find("Canvas/Status/Step").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("Pre_Tomato_02", Play.Find("GameManager/SoundManager/audioSource").GetComponent<AudioSource>().lastPlayed.name);
                room.Client.Enter();
                GameMgr.GetInstance().Result();
                room.Wait(0.2f);
                room.Server.Enter();
                Assert.Equal("Success 0 / Fail 0", Play.Find("Canvas/Status/Result/Text").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("100", PlayerPrefs.GetString("Stu0_Lang0"));

                // Stop sends the student back to the menu.
                room.AtServer("click Canvas/Status/BtnStop");
                room.Wait(3);
                room.Client.Enter();
                Assert.Equal(-1, VRConfig.gamemode);
                Assert.Equal(Vector3.zero, Play.Find("Player").transform.position);
                Assert.True(Play.Shown("Player_Canvas/UI/Online"));
                room.Server.Enter();
                Assert.True(Play.Shown("Canvas/Console"));
                Assert.False(Play.Find("Canvas/Monitor/User0").activeSelf);
            }
            finally
            {
                room.Close();
            }
        }

        [Fact]
        public void S3_TheStudentsGrabsReleasesAndCutAreReplayedOnTheServersKitchen()
        {
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                room.AtServer("click Canvas/Monitor/User0", "click Canvas/Console/Recipe0");
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 2; }, 20);
                room.Wait(0.6f);

                // Only the hinted tomato can be taken; the knife is locked.
                room.AtClient("move L Cook/Pre_Tomato/knife", "grab L");
                room.Wait(0.1f);
                Assert.Null(Host.Commands.HandOf("L").currentAttachedObject);
                room.AtClient("release L", "move R Cook/Pre_Tomato/tomato_on_shelf", "grab R");
                room.Wait(0.5f);
                room.Server.Enter();
                Assert.Equal("StudentRightHand", Play.Find("tomato_on_shelf").transform.parent.name);
                Assert.False(Play.Shown("StudentRightHand/Hand(R)_Server"));

                room.AtClient("move R Cook/Pre_Tomato/board_trigger", "release R");
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 3; }, 10);
                room.Server.Enter();
                Assert.True(Play.Shown("StudentRightHand/Hand(R)_Server"));
                Assert.NotNull(GameObject.Find("tomato_on_board(Clone)"));

                room.Wait(4);
                room.AtClient("move L Cook/Pre_Tomato/knife", "grab L");
                room.Wait(0.3f);
                room.AtClient("move L tomato_on_board(Clone)");
                room.Wait(1);
                room.Server.Enter();
                Assert.True(GameObject.Find("tomato_on_board(Clone)/tomato_cut0").GetComponent<Valve.VR.InteractionSystem.Interactable>().enabled);

                // A switch: in the ramen lesson the student's gas knob turns the server's.
                room.AtServer("click Canvas/Status/BtnStop");
                room.Wait(3);
                room.AtClient("move L Player_Canvas/UI/Online/BtnQuit", "click L");
                room.Wait(0.2f);
                room.AtClient("move L Player_Canvas/UI/Menu/BtnSolo", "click L");
                room.Until(() => { room.Server.Enter(); return Play.Shown("Canvas/Console") && Play.Find("Canvas/Monitor/User0").activeSelf; }, 10);
                room.AtServer("click Canvas/Console/BtnBack", "click Canvas/Monitor/User0", "click Canvas/Console/Recipe5");
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 0; }, 10);
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 3; }, 30);
                room.Wait(1);
                const string Knob = "Cook/Cook_Ramen/Interactive/Gasrange/Gasrange_Switch";
                room.AtClient("move L " + Knob, "grab L");
                room.Wait(0.5f);
                room.Server.Enter();
                Assert.Equal(100f, Play.Find(Knob).transform.localEulerAngles.y, 1);
                room.Client.Enter();
                Assert.Empty(Engine.Exceptions);
                room.Server.Enter();
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                room.Close();
            }
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) { System.Threading.Thread.Sleep(1); Engine.Step(); }
        }

        /// <summary>A raw student connection to the class server.</summary>
        static Socket Student()
        {
            Socket s = new Socket(SocketType.Stream, ProtocolType.Tcp);
            s.Connect("127.0.0.1", NetConfig.CLASS_SERVER_PORT);
            s.ReceiveTimeout = 2000;
            Frames(20);
            return s;
        }

        static byte[] Header(int size, int protocol, int length)
        {
            byte[] b = new byte[length];
            PacketUtil.intToBytes(b, 0, size);
            PacketUtil.intToBytes(b, 4, protocol);
            return b;
        }

        /// <summary>Reads one packet and returns its protocol id, or -1 when the server closed.</summary>
        static int Reply(Socket s)
        {
            byte[] packet = new byte[64];
            if (s.Receive(packet, 0, 8, SocketFlags.None) == 0) return -1;
            s.Receive(packet, 8, BitConverter.ToInt32(packet, 0) - 8, SocketFlags.None);
            return BitConverter.ToInt32(packet, 4);
        }

        [Fact]
        public void TheServerCutsTheStreamIntoPacketsAndDropsAConnectionWithABadSize()
        {
            Play.Start(Host.Scenes.Server);
            Play.Do("click Canvas/Title/BtnStart");
            try
            {
                using (Socket s = Student())
                {
                    // A ping cut in two, then an unknown id and a ping in one write: the unknown id
                    // is passed over, each ping answered.
                    byte[] ping = PacketUtil.makeRequestPing();
                    s.Send(ping, 0, 5, SocketFlags.None);
                    Frames(10);
                    s.Send(ping, 5, 11, SocketFlags.None);
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_PING, Reply(s));
                    byte[] two = new byte[24];
                    Buffer.BlockCopy(Header(8, 999, 8), 0, two, 0, 8);
                    Buffer.BlockCopy(ping, 0, two, 8, 16);
                    s.Send(two);
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_PING, Reply(s));
                    Assert.Equal(0, s.Available);

                    // A size shorter than the header closes the connection.
                    s.Send(Header(4, (int)PacketType.REQ_PING, 8));
                    Frames(10);
                    Assert.Equal(-1, Reply(s));
                }
                using (Socket s = Student())
                {
                    // So does one larger than a packet may be.
                    s.Send(Header(1024 * 10 + 1, (int)PacketType.REQ_PING, 16));
                    Frames(10);
                    Assert.Equal(-1, Reply(s));
                }
            }
            finally
            {
                Object.Destroy(Play.Find("ServerManager"));
                Engine.Step();
            }
        }
    }
}
