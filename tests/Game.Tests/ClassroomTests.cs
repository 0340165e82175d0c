/*
 * Integration tests for the class server and the student game. Most run both programs in one
 * process through Classroom: they click, move hands and grab on the client, then read what the
 * server's world shows. Two tests talk to the server over a raw TCP socket with hand-built
 * packets. Small helpers wrap the repeated hand motions, and each enters the world it needs before
 * looking anything up, because Play.Find and the Engine checks work in the world entered last.
 * Every Classroom test closes the room in finally, and the socket tests destroy ServerManager and
 * step once, so the next test finds the port free.
 */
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
        public void TheStudentFindsTheServerConnectsIsListedAndIsDroppedAfterThirtySilentSeconds()
        {
            // Building the room starts both scenes, each in its own world; the finally block
            // closes them even when an assertion fails.
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                // ConnectStudent can end in either world, so the server is entered before its
                // monitor is read.
                room.Server.Enter();
                Assert.True(Play.Shown("Canvas/Monitor/User0"));
                string name = Play.Find("Canvas/Monitor/User0/Name").GetComponent<UnityEngine.UI.Text>().text;
                // The name shown in the first monitor slot must match the one the server keeps in
                // PlayerPrefs under Stu0.
                Assert.Equal(name, PlayerPrefs.GetString("Stu0"));

                // Pings keep the connection past thirty seconds while the server answers.
                room.Wait(35);
                room.Client.Enter();
                // Thirty-five seconds is longer than the thirty-second drop limit, so this status
                // text shows that answered pings keep the link open.
                Assert.Equal("Waiting for command..", Play.Find("Player_Canvas/UI/Online/ServerMsg").GetComponent<TMPro.TMP_Text>().text);

                // Thirty seconds without an answer drop the client, and the server removes it.
                room.Wait(31, serverRuns: false);
                // With the server frozen for 31 s the client gives up. The extra 1.5 s with both
                // running lets the server notice and empty slot User0 before it is checked.
                room.Wait(1.5f);
                room.Client.Enter();
                Assert.Equal("Server disconnected", Play.Find("Player_Canvas/UI/Online/ServerMsg").GetComponent<TMPro.TMP_Text>().text);
                room.Server.Enter();
                Assert.False(Play.Shown("Canvas/Monitor/User0"));
                // Checked in the server's world, entered last.
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                // Close disconnects the client and destroys ServerManager, so the next test can
                // bind the class server port again.
                room.Close();
            }
        }

        [Fact]
        public void TheServerSettingsChooseThePlayModeAndKeepIt()
        {
            // Only the server scene runs here; there is no client world.
            Play.Start(Host.Scenes.Server);
            const string Set = "Canvas/Popup/SettingPopup2/Bg/";
            Play.Do("click Canvas/Title/BtnSetting", "wait 0.1");
            // By default the first item of the first settings group is on.
            Assert.True(Play.Shown(Set + "Set1/Item1/On"));
            Assert.False(Play.Shown(Set + "Set1/Item2/On"));
            // Item 2 of Set1 is chosen, then Btn2 moves to the second page and item 2 is chosen
            // there; that page switch hides Set1.
            Play.Do("click " + Set + "Set1/Item2/OnBtn", "click " + Set + "Btn2", "click " + Set + "Set2/Item2/OnBtn", "wait 0.1");
            Assert.Equal(4, VRConfig.playmode);
            Assert.True(Play.Shown(Set + "Set2/Item2/On"));
            Assert.False(Play.Shown(Set + "Set1"));

            // keepSettings leaves PlayerPrefs alone, so the choice must come back from the
            // playmode key into VRConfig and into which toggle shows as on.
            Play.Start(Host.Scenes.Server, keepSettings: true);
            Assert.Equal(4, PlayerPrefs.GetInt("playmode"));
            Assert.Equal(4, VRConfig.playmode);
            Play.Do("click Canvas/Title/BtnSetting", "wait 0.1");
            Assert.True(Play.Shown(Set + "Set1/Item2/On"));
            Assert.False(Play.Shown(Set + "Set1/Item1/On"));
        }

        [Fact]
        public void TheTeacherStartsTheLessonSeesItsStepAndResultAndStopsIt()
        {
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                // Selecting slot User0 and then Recipe0 starts the Pre_Tomato lesson for that
                // student.
                room.AtServer("click Canvas/Monitor/User0", "click Canvas/Console/Recipe0");

                // Each narrated step of the lesson reaches the server as the student reaches it; the
                // server plays the same narration.
                System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
                // Reach records each distinct step text on the way, so the list check further down
                // also proves that no step was skipped.
                Assert.True(Reach(room, steps, "Pre_Tomato - Step 1", 10));
                room.Client.Enter();
                // During the guided lesson the client is in game mode 0 with its NetworkMgr
                // running.
                Assert.Equal(0, VRConfig.gamemode);
                Assert.True(Play.Find("Player_Canvas/UI").GetComponent<NetworkMgr>().enabled);
                // The head pose moved on the client must land on the server's StudentHead within a
                // centimetre after one second.
                room.AtClient("move head 0.3 1.5 4.6");
                room.Wait(1);
                room.Server.Enter();
                Assert.True(Vector3.Distance(new Vector3(0.3f, 1.5f, 4.6f), Play.Find("StudentHead").transform.position) < 0.01f);
                Assert.True(Play.Shown("Canvas/Status"));

                Assert.True(Reach(room, steps, "Pre_Tomato - Step 2", 15));
                // Step 2 plays its own narration clip on the server's sound source.
                Assert.Equal("Pre_Tomato_02", Play.Find("GameManager/SoundManager/audioSource").GetComponent<AudioSource>().lastPlayed.name);
                room.Wait(1);
                Carry(room, "Cook/Pre_Tomato/tomato_on_shelf", "Cook/Pre_Tomato/board_trigger");
                Assert.True(Reach(room, steps, "Pre_Tomato - Step 3", 10));
                room.Wait(4);
                Cut(room);
                // Cut ends in the client world. The spawned tomato is looked up on the server,
                // where its first piece must have become grabbable.
                room.Server.Enter();
                Assert.True(GameObject.Find("tomato_on_board(Clone)/tomato_cut0").GetComponent<Valve.VR.InteractionSystem.Interactable>().enabled);
                Assert.True(Reach(room, steps, "Pre_Tomato - Step 5", 15));
                Store(room);
                // Step 0 was already showing while Reach waited for step 1, so the list starts
                // with it.
                Assert.Equal(new[] { "Pre_Tomato - Step 0", "Pre_Tomato - Step 1", "Pre_Tomato - Step 2", "Pre_Tomato - Step 3", "Pre_Tomato - Step 4", "Pre_Tomato - Step 5" }, steps);

                // The server's kitchen follows into free study, where the student's board and cut are
                // replayed; the result and score of the free study reach the server.
                Assert.True(room.Until(() => { room.Server.Enter(); return VRConfig.gamemode == 2; }, 15));
                // The 6 s pause lets the free-study scene settle before the student repeats the
                // carry, cut and store.
                room.Wait(6);
                Carry(room, "Cook/Pre_Tomato/tomato_on_shelf", "Cook/Pre_Tomato/board_trigger");
                room.Wait(1);
                Cut(room);
                room.Wait(1);
                Store(room);
                room.Server.Enter();
                // Three stored pieces give three successes. The score is kept under a key ending
                // in the recipe's index, as Stu0_Lang2 is for Recipe2 below.
                Assert.Equal("Success 3 / Fail 0", Play.Find("Canvas/Status/Result/Text").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal("100", PlayerPrefs.GetString("Stu0_Lang0"));
                Assert.Empty(Engine.Exceptions);

                // Stop sends the student back to the menu; the server's kitchen stays on the result.
                room.AtServer("click Canvas/Status/BtnStop");
                // Six seconds let the stop reach the client and its return to the menu finish.
                room.Wait(6);
                room.Client.Enter();
                Assert.Equal(-1, VRConfig.gamemode);
                // The client's player is put back at the origin with the online panel showing,
                // while the server returns to the console with slot User0 hidden.
                Assert.Equal(Vector3.zero, Play.Find("Player").transform.position);
                Assert.True(Play.Shown("Player_Canvas/UI/Online"));
                room.Server.Enter();
                Assert.True(Play.Shown("Canvas/Console"));
                Assert.False(Play.Find("Canvas/Monitor/User0").activeSelf);
                Assert.Empty(Engine.Exceptions);
            }
            finally
            {
                room.Close();
            }
        }

        [Fact]
        public void TheStudentsGrabsReleasesAndSwitchesAreReplayedOnTheServersKitchenIntoFreeStudy()
        {
            Classroom room = new Classroom();
            try
            {
                room.ConnectStudent();
                // Recipe2 is the tomato juice lesson; its step 2 is the one that hints at the
                // glass.
                room.AtServer("click Canvas/Monitor/User0", "click Canvas/Console/Recipe2");
                System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
                Assert.True(Reach(room, steps, "Cook_Tomato_Juice - Step 2", 20));
                room.Wait(1);

                // Only the hinted glass can be taken; the tomato is locked.
                const string Tomato = "Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage";
                room.AtClient("move L " + Tomato, "grab L");
                room.Wait(0.1f);
                // Commands.HandOf reads the client's left hand. No attached object means the
                // locked tomato refused the grab.
                Assert.Null(Host.Commands.HandOf("L").currentAttachedObject);
                room.AtClient("release L");
                MoveRight(room, "Cook/Cook_Juice/glass_cup");
                room.AtClient("grab R");
                room.Wait(0.3f);
                room.Server.Enter();
                // On the server the held glass hangs under the mirrored StudentRightHand, and that
                // hand's own model stays hidden until the release.
                Assert.Equal("StudentRightHand", Play.Find("glass_cup").transform.parent.name);
                Assert.False(Play.Shown("StudentRightHand/Hand(R)_Server"));
                MoveRight(room, "Cook/Cook_Juice/glass_trigger");
                room.AtClient("release R");
                Assert.True(Reach(room, steps, "Cook_Tomato_Juice - Step 3", 10));
                Assert.True(Play.Shown("StudentRightHand/Hand(R)_Server"));

                // The fruit the student puts into the blender is counted by the server's blender.
                room.Wait(1);
                // Juice waits for the server to count each tomato before carrying the next, then
                // turns the dial. The pauses around the dial differ between the lesson and free
                // study.
                Juice(room, Tomato, 5.5f, 7.5f);
                Assert.True(Reach(room, steps, "Cook_Tomato_Juice - Step 5", 10));
                Assert.Equal(new[] { "Cook_Tomato_Juice - Step 0", "Cook_Tomato_Juice - Step 1", "Cook_Tomato_Juice - Step 2", "Cook_Tomato_Juice - Step 3", "Cook_Tomato_Juice - Step 4", "Cook_Tomato_Juice - Step 5" }, steps);
                Assert.Equal("3/3", BlenderCount());
                room.Wait(1);
                Pour(room);

                // The server's kitchen follows into free study and replays the student's juice there.
                Assert.True(room.Until(() => { room.Server.Enter(); return VRConfig.gamemode == 2; }, 20));
                room.Wait(6);
                Carry(room, "Cook/Cook_Juice/glass_cup", "Cook/Cook_Juice/glass_trigger");
                Juice(room, Tomato, 0.5f, 4);
                room.Server.Enter();
                Assert.Equal("3/3", BlenderCount());
                Pour(room);
                room.Server.Enter();
                // After the pour, the glass in the server's kitchen shows its juice child.
                Assert.True(Play.Shown("glass_cup/t_juice"));
                Assert.Equal("100", PlayerPrefs.GetString("Stu0_Lang2"));
                room.Wait(8);
                room.Server.Enter();
                Assert.Empty(Engine.Exceptions);

                // A switch: in the ramen lesson the student's gas knob turns the server's. The stop
                // sends the student to the menu, which leaves the server, and the server logs who closed.
                System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
                // The handler is removed right after the stop, so the log holds only what the stop
                // produced.
                Engine.LogWritten += log.Add;
                room.AtServer("click Canvas/Status/BtnStop");
                room.Wait(3);
                Engine.LogWritten -= log.Add;
                Assert.Contains("TransportTCP: the student closed the connection.", log);
                // Quitting the online panel and choosing Solo again reconnects, so the server
                // shows the student in slot User0 once more.
                room.AtClient("move L Player_Canvas/UI/Online/BtnQuit", "click L");
                room.Wait(0.2f);
                room.AtClient("move L Player_Canvas/UI/Menu/BtnSolo", "click L");
                room.Until(() => { room.Server.Enter(); return Play.Shown("Canvas/Console") && Play.Find("Canvas/Monitor/User0").activeSelf; }, 10);
                room.AtServer("click Canvas/Console/BtnBack", "click Canvas/Monitor/User0", "click Canvas/Console/Recipe5");
                // Waiting for step 0 first, then step 3, ensures the step 3 seen is the new
                // lesson's and not a leftover count.
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 0; }, 10);
                room.Until(() => { room.Client.Enter(); return GameMgr.GetInstance().nCurStepNo == 3; }, 30);
                room.Wait(1);
                const string Knob = "Cook/Cook_Ramen/Interactive/Gasrange/Gasrange_Switch";
                room.AtClient("move L " + Knob, "grab L");
                room.Wait(0.5f);
                room.Server.Enter();
                // The server's copy of the knob must reach 100 degrees about y. Precision 1
                // compares both values rounded to one decimal place.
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

        /// <summary>Both programs run until the server shows the step (or the seconds pass); each
        /// step it shows on the way is added to the list.</summary>
        static bool Reach(Classroom room, System.Collections.Generic.List<string> seen, string step, float seconds)
        {
            // Until calls the condition once per frame pair, so the step text is sampled every
            // frame.
            return room.Until(() =>
            {
                room.Server.Enter();
                string text = Play.Find("Canvas/Status/Step").GetComponent<UnityEngine.UI.Text>().text;
                // Empty texts and repeats of the last entry are skipped. A step shown for, say,
                // 300 frames is added once, but a return to an earlier text is added again.
                if (text != "" && (seen.Count == 0 || seen[seen.Count - 1] != text)) seen.Add(text);
                return text == step;
            }, seconds);
        }

        /// <summary>The student's right hand reaches the object, takes it, carries it to the place and
        /// lets go; each time the server's mirrored hand (the 0.1 s pose sync) has followed first.</summary>
        static void Carry(Classroom room, string what, string where)
        {
            MoveRight(room, what);
            room.AtClient("grab R");
            // The 0.3 s pauses give the grab and the release time to reach the server's mirrored
            // hand before the next move.
            room.Wait(0.3f);
            MoveRight(room, where);
            room.AtClient("release R");
            room.Wait(0.3f);
        }

        static void MoveRight(Classroom room, string path)
        {
            room.AtClient("move R " + path);
            // The target is read in the client world, which AtClient has just entered, and
            // compared with the server's mirrored hand.
            Vector3 p = Play.Find(path).transform.position;
            // The result is not checked; after 3 s the helper carries on either way.
            room.Until(() => { room.Server.Enter(); return Vector3.Distance(Play.Find("StudentRightHand").transform.position, p) < 0.01f; }, 3);
            room.Wait(0.1f);
        }

        /// <summary>The student cuts the tomato on the board twice.</summary>
        static void Cut(Classroom room)
        {
            room.AtClient("move L Cook/Pre_Tomato/knife");
            room.Wait(0.3f);
            room.AtClient("grab L");
            room.Wait(0.3f);
            room.AtClient("move L tomato_on_board(Clone)");
            room.Wait(0.5f);
            // Moving off to a point beside the board and back makes the knife enter the tomato
            // twice.
            room.AtClient("move L -1 1.5 5.2");
            room.Wait(0.1f);
            room.AtClient("move L tomato_on_board(Clone)");
            room.Wait(0.5f);
            room.AtClient("release L");
        }

        /// <summary>The student puts the three pieces into the store.</summary>
        static void Store(Classroom room)
        {
            for (int i = 0; i < 3; i++)
            {
                // The pieces are named tomato_cut0 to tomato_cut2 under the spawned tomato.
                Carry(room, "tomato_on_board(Clone)/tomato_cut" + i, "Cook/Pre_Tomato/store");
            }
        }

        /// <summary>The student puts three tomatoes into the blender and presses its dial.</summary>
        static void Juice(Classroom room, string tomato, float beforeDial, float afterDial)
        {
            for (int i = 0; i < 3; i++)
            {
                Carry(room, tomato, "Cook/Cook_Juice/blender/blender_trigger");
                // The loop variable is read within the same iteration, so after the second tomato
                // the wait is for 2/3.
                room.Until(() => { room.Server.Enter(); return BlenderCount() == (i + 1) + "/3"; }, 3);
            }
            room.Wait(beforeDial);
            room.AtClient("move L Cook/Cook_Juice/blender/blender_dial", "grab L");
            room.Wait(0.1f);
            room.AtClient("release L");
            room.Wait(afterDial);
        }

        /// <summary>The fruit count the blender shows, in the world entered.</summary>
        static string BlenderCount()
        {
            // The count is TextMeshPro text, such as 3/3 once all three are in.
            return Play.Find("Cook/Cook_Juice/blender/count").GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        /// <summary>The student tips the blender cup over the glass.</summary>
        static void Pour(Classroom room)
        {
            room.Client.Enter();
            // The glass point is read in the client world before the hand moves.
            Vector3 p = Play.Find("Cook/Cook_Juice/glass_trans").transform.position;
            MoveRight(room, "Cook/Cook_Juice/blender_cup");
            room.AtClient("grab R");
            room.Wait(0.3f);
            // Invariant culture keeps a dot as the decimal separator, so the command parses in any
            // locale. The cup is held 0.3 above the glass point and tipped 90 degrees about x.
            room.AtClient(string.Format(System.Globalization.CultureInfo.InvariantCulture, "move R {0} {1} {2}", p.x, p.y + 0.3f, p.z), "turn R 90 0 0");
            room.Wait(0.3f);
            room.AtClient("turn R 0 0 0", "release R");
            room.Wait(0.3f);
        }

        static void Frames(int count)
        {
            // Steps only the world currently entered. The 1 ms sleep per frame lets socket traffic
            // move between frames.
            for (int i = 0; i < count; i++) { System.Threading.Thread.Sleep(1); Engine.Step(); }
        }

        /// <summary>A raw student connection to the class server.</summary>
        static Socket Student()
        {
            // Receive throws after 2 s without data, so a missing reply fails the test instead of
            // hanging. The 20 frames let the server accept the connection.
            Socket s = new Socket(SocketType.Stream, ProtocolType.Tcp);
            s.Connect("127.0.0.1", NetConfig.CLASS_SERVER_PORT);
            s.ReceiveTimeout = 2000;
            Frames(20);
            return s;
        }

        static byte[] Header(int size, int protocol, int length)
        {
            // Bytes after the 8-byte header stay zero, so a length above 8 pads the packet with an
            // empty body.
            byte[] b = new byte[length];
            // Size goes at offset 0 and the protocol id at offset 4, the two fields Reply reads
            // back.
            PacketUtil.intToBytes(b, 0, size);
            PacketUtil.intToBytes(b, 4, protocol);
            return b;
        }

        /// <summary>Reads one packet and returns its protocol id, or -1 when the server closed.</summary>
        static int Reply(Socket s)
        {
            byte[] packet = new byte[64];
            // Zero bytes read means the server closed the socket.
            if (s.Receive(packet, 0, 8, SocketFlags.None) == 0) return -1;
            int size = BitConverter.ToInt32(packet, 0);
            // Size counts the header too, so a 16-byte reply leaves 8 body bytes to read. The
            // buffer holds replies of up to 64 bytes.
            if (size > 8) s.Receive(packet, 8, size - 8, SocketFlags.None);
            return BitConverter.ToInt32(packet, 4);
        }

        [Fact]
        public void TheStudentsEndRequestIsAnsweredAndTheServerLeavesTheLessonForTheRecipes()
        {
            Play.Start(Host.Scenes.Server);
            Play.Do("click Canvas/Title/BtnStart");
            try
            {
                using (Socket s = Student())
                {
                    // The user request registers the student, which fills slot User0 for the
                    // clicks below.
                    s.Send(PacketUtil.makeRequestUser("student"));
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_USER, Reply(s));
                    Play.Do("click Canvas/Monitor/User0", "click Canvas/Console/Recipe0");
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_START, Reply(s));
                    Assert.True(Play.Shown("Canvas/Status"));

                    // The end request comes from the student while the lesson runs; the server
                    // must answer and leave the status view for the console.
                    s.Send(PacketUtil.makeRequestEnd());
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_END, Reply(s));
                    Assert.False(Play.Shown("Canvas/Status"));
                    Assert.True(Play.Shown("Canvas/Console"));
                    Assert.Empty(Engine.Exceptions);
                }
            }
            finally
            {
                // Destroying ServerManager and stepping once lets the destruction take effect, so
                // the next test can open the port.
                Object.Destroy(Play.Find("ServerManager"));
                Engine.Step();
            }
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
                    // The first 5 bytes end inside the protocol id, so the server has to hold a
                    // partial header until the other 11 arrive.
                    s.Send(ping, 0, 5, SocketFlags.None);
                    Frames(10);
                    s.Send(ping, 5, 11, SocketFlags.None);
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_PING, Reply(s));
                    // The 24 bytes are an 8-byte, header-only packet with unknown id 999 followed
                    // by a whole 16-byte ping.
                    byte[] two = new byte[24];
                    Buffer.BlockCopy(Header(8, 999, 8), 0, two, 0, 8);
                    Buffer.BlockCopy(ping, 0, two, 8, 16);
                    s.Send(two);
                    Frames(10);
                    Assert.Equal((int)PacketType.RES_PING, Reply(s));
                    // Nothing left to read means the unknown packet got no reply of its own.
                    Assert.Equal(0, s.Available);

                    // A size shorter than the header closes the connection.
                    s.Send(Header(4, (int)PacketType.REQ_PING, 8));
                    Frames(10);
                    Assert.Equal(-1, Reply(s));
                }
                // The first connection was closed by the server, so a new one is opened.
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
