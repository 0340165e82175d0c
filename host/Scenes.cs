// The scenes of the two programs, built as the Unity editor would have saved them: just the objects
// the scripts look up, with their names, tags, positions, colliders, components and inspector
// references. Build index 0 is the launcher, 1 the game, 2 the class server. Places: the menu is at
// the world's origin, the kitchen ("Cook", Kitchen.cs) around z = 5.
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using Valve.VR.InteractionSystem;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the two programs' scenes on demand: Register maps each scene name to its builder,
        /// and Engine runs the builder when that scene loads. BuildGame builds in a fixed order:
        /// the player with both hands, then the GameManager (shared with the server scene through
        /// BuildManager), the serving score board, the menu canvas and its panels, the pause
        /// window, and the serving places. It then passes those objects to BuildServing and puts
        /// the kitchen in place with PlaceCook. The Button and Toggle helpers space controls along
        /// a panel by slot, 0.2 units apart.
        /// </summary>
        public const string Launcher = "Launcher";
        public const string Game = "Game";
        public const string Server = "Server";
        /// <summary>The look-up service's host names in the code (ClassServer, VRSceneManager).</summary>
        public static readonly string[] LookupHosts = { "www.lorvetix.example", "www.server-lookup.example" };

        /// <summary>The scenes in build order, and the assets Resources hands out.</summary>
        public static void Register()
        {
            // Program calls Register before its first Engine.LoadScene, so every scene builder and
            // asset has to be registered here before any scene is built.
            Engine.RegisterScene(Launcher, BuildLauncher);
            Engine.RegisterScene(Game, BuildGame);
            Engine.RegisterScene(Server, BuildServer);
            Assets.Register();
        }

        static void BuildLauncher()
        {
            // The launcher holds only this object; its ReadArguments runs in the single frame
            // Program steps before it reads any typed command.
            Obj("Launcher", null).AddComponent<ReadArguments>();
        }

        /// <summary>The player: head, two hands with their grip points and hand models.</summary>
        static Hand[] BuildPlayer(GameObject player)
        {
            // The MainCamera tag marks the head as the scene's main camera; it stands 1.6 units
            // up, at eye height.
            GameObject head = Obj("VRCamera", player, 0, 1.6f, 0).Tagged("MainCamera");
            head.AddComponent<Camera>();
            // The fluid renderer gets two empty slots, since a new array of a class type holds
            // only nulls.
            head.AddComponent<Obi.ObiFluidRenderer>().particleRenderers = new Obi.ObiParticleRenderer[2];
            Hand_Renew left = BuildHand("LeftHand", player, -0.2f, SteamVR_Input_Sources.LeftHand);
            Hand_Renew right = BuildHand("RightHand", player, 0.2f, SteamVR_Input_Sources.RightHand);
            // Each hand needs a reference to the other, so the links can only be set after both
            // hands exist.
            left.otherHand = right;
            right.otherHand = left;
            // Index 0 is the left hand and 1 the right; BuildGame relies on this order when it
            // fills the sync transforms.
            return new Hand[] { left, right };
        }

        static Hand_Renew BuildHand(string name, GameObject player, float x, SteamVR_Input_Sources type)
        {
            GameObject go = Obj(name, player, x, 1.0f, 0.3f).Tagged("Hand");
            Hand_Renew hand = go.AddComponent<Hand_Renew>();
            hand.handType = type;
            // The attach points are created in this order, so objectAttachmentPoints[0] is
            // Attach_Idle and [7] is Attach_Tongs.
            string[] points = { "Idle", "Ladle", "Knife", "Steak", "Powder", "Sauce", "Spoon", "Tongs" };
            hand.objectAttachmentPoints = new Transform[points.Length];
            for (int i = 0; i < points.Length; i++) hand.objectAttachmentPoints[i] = Obj("Attach_" + points[i], go).transform;
            GameObject model = Obj("HandModel", go);
            HandEvent2 handEvent = model.AddComponent<HandEvent2>();
            handEvent.thisHand = type;
            // Only the Open model starts active, so a new hand shows open until something switches
            // it to Grab.
            handEvent.objHand = new GameObject[] { Obj("Open", model), Obj("Grab", model).Inactive() };
            hand.handModelInstance = model;
            return hand;
        }

        /// <summary>The game: menu, player, managers, lesson and serving-game UI, the kitchen.</summary>
        static void BuildGame()
        {
            GameObject player = Obj("Player", null);
            Hand[] hands = BuildPlayer(player);
            GameObject menuPos = Obj("MenuPos", null);
            GameObject kitchenPos = Obj("KitchenPos", null, 0, 0, 4.5f);

            // BuildManager must run first, because gameMgr is filled in later in this method and
            // then passed to BuildServing.
            GameMgr gameMgr = BuildManager(kitchenPos, hands);
            Game_Player gamePlayer = BuildGamePlayer();

            // The menu canvas: the menu, solo (recipes), online, setting panels.
            GameObject canvas = Obj("Player_Canvas", null, 0, 1.2f, 0.6f);
            GameObject ui = Obj("UI", canvas);
            UI_TouchEvent touch = ui.AddComponent<UI_TouchEvent>();
            ui.AddComponent<VRSceneManager>();
            NetworkMgr sync = ui.AddComponent<NetworkMgr>();
            // The sync component starts disabled. Its transforms are head, left hand and right
            // hand, the same order as the server scene's mirrored StudentHead, StudentLeftHand and
            // StudentRightHand.
            sync.enabled = false;
            sync.Set("trans", new Transform[] { player.transform.Find("VRCamera"), hands[0].transform, hands[1].transform });
            sync.arrHands = hands;

            GameObject menu = Obj("Menu", ui);
            // The four menu buttons sit at slots 0 to 3, that is x = 0, 0.2, 0.4 and 0.6; each
            // passes its ButtonInfo value to BtnEvent as an int.
            Button(menu, "BtnSolo", 0, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Solo));
            Button(menu, "BtnGame", 1, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Game));
            Button(menu, "BtnSetting", 2, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Setting));
            Button(menu, "BtnExit", 3, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Exit));

            GameObject solo = Obj("Solo", ui).Inactive();
            for (int i = 0; i < 7; i++)
            {
                // A C# for loop shares one variable across all iterations, so without this copy
                // every recipe lambda would read i after the loop ends and send 7.
                int thema = i;
                Button(solo, "Recipe" + i, i, () => touch.OnSelectRecipe(thema));
            }
            // Slot 7 puts Back just after the seven recipes, at x = 1.4.
            Button(solo, "BtnBack", 7, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Back));

            GameObject online = Obj("Online", ui).Inactive();
            TMPro.TextMeshProUGUI serverMsg = Obj("ServerMsg", online, 0, 0.2f).Tmp();
            Button(online, "BtnQuit", 0, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.ServerQuit));

            GameObject failed = Obj("Failed", ui).Inactive();
            Button(failed, "BtnBack", 0, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Back));

            GameObject setting = Obj("Setting", ui).Inactive();
            Material normal = Mat("Normal"), selected = Mat("Selected");
            UIElement_Hover_Toggle single = Toggle(setting, "BtnSingle", 0, normal, selected);
            UIElement_Hover_Toggle onlineMode = Toggle(setting, "BtnOnline", 1, normal, selected);
            UIElement_Hover_Toggle six = Toggle(setting, "BtnSix", 2, normal, selected);
            UIElement_Hover_Toggle unlimited = Toggle(setting, "BtnUnlimit", 3, normal, selected);
            // The toggles work in pairs, single with online and six with unlimited, and each
            // passes its partner to OnSelectPlayMode.
            single.onHandClick.AddListener(h => single.OnSelectPlayMode(onlineMode));
            onlineMode.onHandClick.AddListener(h => onlineMode.OnSelectPlayMode(single));
            six.onHandClick.AddListener(h => six.OnSelectPlayMode(unlimited));
            unlimited.onHandClick.AddListener(h => unlimited.OnSelectPlayMode(six));
            Button(setting, "BtnBack", 4, () => touch.BtnEvent((int)UI_TouchEvent.ButtonInfo.Back));
            // Array order is single, online, six, unlimited.
            setting.AddComponent<UI_Setting>().Set("uiBtnPlayMode", new[] { single, onlineMode, six, unlimited });

            GameObject gameUI = Obj("Game", ui).Inactive();

            RankingManager rank = BuildRanking();
            // The four text arrays are set to empty arrays rather than left unset.
            touch.Set("objUI", ui).Set("objMenu", menu).Set("objSolo", solo).Set("objOnline", online)
                .Set("objFailed", failed).Set("objSetting", setting).Set("objGame", gameUI)
                .Set("textServerMsg", serverMsg).Set("rankManager", rank)
                .Set("textMenuUI", new TMPro.TextMeshProUGUI[0]).Set("textSettingUI", new TMPro.TextMeshProUGUI[0])
                .Set("textSingleUI", new TMPro.TextMeshProUGUI[0]).Set("textOnlineUI", new TMPro.TextMeshProUGUI[0]);
            // Index 0 is the menu spot at the origin and 1 is the kitchen spot at z = 4.5.
            touch.transPos = new[] { menuPos.transform, kitchenPos.transform };
            touch.vecPosPlayer = new Vector3[0];

            // The cafe seen from the menu.
            GameObject cafe = Obj("CafeUpgrade", null, 0, 0, -2);
            cafe.AddComponent<UI_CafeUpgrade>().Set("objCafe", Row("Cafe", cafe, 4));

            // Pause: the button on the player's wrist and the one on the counter open the pause
            // window, where the exit question, the way back to the menu (the bell) and resume are.
            GameObject pauseUI = Obj("PauseUI", player, 0, 1.3f, 0.5f).Inactive();
            CanvasGroup pausePop = Obj("PausePop", pauseUI).AddComponent<CanvasGroup>();
            CanvasGroup exitPop = Obj("ExitPop", pauseUI).AddComponent<CanvasGroup>();
            // At first only the pause panel is visible; the exit question starts fully
            // transparent.
            exitPop.alpha = 0;
            GameObject exitBtn = Obj("BtnExit", pauseUI, -0.3f).Grabbable(0.1f);
            GameObject yesBtn = Obj("BtnYes", pauseUI, 0, -0.3f).Grabbable(0.1f);
            GameObject noBtn = Obj("BtnNo", pauseUI, 0.3f, -0.3f).Grabbable(0.1f);
            GameObject bell = Obj("CheatBell", pauseUI, 0.3f).Grabbable(0.1f);
            // With no attachment flags, touching these objects does not make the hand carry them,
            // so they stay in place as buttons.
            foreach (GameObject b in new[] { exitBtn, yesBtn, noBtn, bell }) b.GetComponent<Throwable>().attachmentFlags = 0;
            Collider[] answers = { yesBtn.GetComponent<Collider>(), noBtn.GetComponent<Collider>() };
            // The yes and no colliders start disabled, so the answers cannot be hit before the
            // exit question is shown; BtnExit and NoBtn both get this same array.
            foreach (Collider c in answers) c.enabled = false;
            exitBtn.AddComponent<BtnExit>().Set("ExitPop", exitPop).Set("PausePop", pausePop).Set("col", exitBtn.GetComponent<Collider>()).Set("col_ans", answers);
            yesBtn.AddComponent<YesBtn>();
            noBtn.AddComponent<NoBtn>().Set("ExitPop", exitPop).Set("PausePop", pausePop).Set("col_exitbtn", exitBtn.GetComponent<Collider>()).Set("col_ans", answers);
            // The cheat bell, the wrist button (PauseBtn, carried with the player) and the counter
            // button (PauseBtn1, under KitchenPos) all point at the same pause window.
            bell.AddComponent<CheatBell>().uiPause = pauseUI;
            GameObject pauseBtn = Obj("PauseBtn", player, 0.45f, 1.0f, 0.2f).Grabbable(0.06f);
            pauseBtn.GetComponent<Throwable>().attachmentFlags = 0;
            pauseBtn.AddComponent<PauseBtn>().uiPause = pauseUI;
            GameObject pauseBtn1 = Obj("PauseBtn1", kitchenPos, 0.9f, 1.0f, 0.4f).Grabbable(0.06f);
            pauseBtn1.GetComponent<Throwable>().attachmentFlags = 0;
            pauseBtn1.AddComponent<PauseBtn1>().uiPause = pauseUI;

            // The attract movie in front of the menu; the cheat bin beside the counter.
            GameObject movie = Obj("Movie", null, 0, 1.5f, 1.5f).Inactive();
            // MovieManager is given the head object.
            Obj("MovieManager", null).AddComponent<MovieManager>().Set("objPlayer", player.transform.Find("VRCamera").gameObject).Set("objMovie", movie);
            Obj("Cheat", kitchenPos, -1.2f, 0.3f, 0.5f).Box(0.4f, 0.4f, 0.4f, true).AddComponent<Cheat>();

            // The serving game's places (GameMgr and Game_Player keep them).
            GameObject guests = Obj("Guests", kitchenPos, 0, 0, 3);
            GameObject ready = Obj("Ready", kitchenPos, 0, 2, 1.5f).Inactive();
            GameObject trays = Obj("Trays", kitchenPos, 0, 1, 1.2f);

            gameMgr.transParentGuest = guests.transform;
            // This must be set before BuildServing, which parents the Tray under
            // gameMgr.transParentTray.
            gameMgr.transParentTray = trays;
            gameMgr.objPauseUI = pauseUI;
            // The Ready Animator is added here because BuildServing later finds Ready under the
            // kitchen spot and writes its clip into that Animator's states, so this line has to
            // come before that call.
            gameMgr.Set("objReady", ready).Set("aniReady", ready.AddComponent<Animator>())
                .Set("player", gamePlayer).Set("uiMgr", touch);
            BuildServing(gameMgr, gamePlayer, kitchenPos);
            // The kitchen is placed last, after every manager it might look up already exists.
            PlaceCook();
        }

        /// <summary>
        /// GameManager with the lesson's managers and sound, and what GameMgr shows in the kitchen:
        /// the free-study timer, the pot gauge, the effects. Both programs have it.
        /// </summary>
        static GameMgr BuildManager(GameObject kitchenPos, Hand[] hands)
        {
            GameObject manager = Obj("GameManager", null);
            GameMgr gameMgr = manager.AddComponent<GameMgr>();
            // Guest_Manager starts disabled in both programs; BuildServing fetches it from this
            // object with GetComponent to set its hp bar material.
            manager.AddComponent<Guest_Manager>().enabled = false;
            GameObject studyUI = Obj("StudyUI", kitchenPos, 0, 2.2f, 1).Inactive();
            Image pot = Obj("PotGauge", kitchenPos, 0.5f, 1.5f, 1).AddComponent<Image>();
            // The pot gauge is created, then hidden until it is used.
            pot.gameObject.SetActive(false);
            gameMgr.hands = hands;
            gameMgr.dishmanager = manager.AddComponent<DishManager>();
            gameMgr.objBoom = Obj("Boom", kitchenPos, 0, 1, 1.2f).Inactive();
            gameMgr.objCommonNextEffect = Obj("NextEffect", kitchenPos).Inactive();
            gameMgr.txtTimer = Obj("Timer", studyUI).Text();
            gameMgr.Set("soundMgr", BuildSound(manager)).Set("imgPot", pot).Set("objStudyUI", studyUI);
            return gameMgr;
        }

        /// <summary>The kitchen, as the scene holds it before a lesson replaces it.</summary>
        static void PlaceCook()
        {
            // The prefab comes from what Resources hands out (registered as Thema/Cook). Unity
            // names an instantiated copy with a (Clone) suffix, so the name is set back to Cook.
            GameObject cook = Object.Instantiate((GameObject)Resources.Load("Thema/Cook"));
            cook.name = "Cook";
        }

        /// <summary>The serving game's guests, chairs, trays and bells (Scenes.Serving.cs).</summary>
        static partial void BuildServing(GameMgr gameMgr, Game_Player gamePlayer, GameObject kitchen);

        static void Button(GameObject panel, string name, int slot, System.Action onClick)
        {
            // Each button is placed at x = slot × 0.2 on its panel. The hover element's event
            // argument is ignored and only onClick runs.
            Obj(name, panel, slot * 0.2f).Pressable<UIElement_Hover>(e => onClick());
        }

        static UIElement_Hover_Toggle Toggle(GameObject panel, string name, int slot, Material normal, Material selected)
        {
            GameObject go = Obj(name, panel, slot * 0.2f);
            go.Box(0.1f, 0.05f, 0.02f, true);
            UIElement_Hover_Toggle toggle = go.AddComponent<UIElement_Hover_Toggle>();
            // The toggle has one state image; matImg index 0 is the normal material and 1 the
            // selected one.
            toggle.Set("imgState", new[] { Obj("State", go).AddComponent<Image>() }).Set("matImg", new[] { normal, selected });
            return toggle;
        }

        /// <summary>The lesson's sound player and its sources; the effects load from Resources.</summary>
        static SoundMgr BuildSound(GameObject manager)
        {
            GameObject go = Obj("SoundManager", manager);
            SoundMgr sound = go.AddComponent<SoundMgr>();
            string[] sources = { "audioSource", "audioEffect", "audioOneshotEffect", "audioEffect2", "audioEffect3", "audioSourceBGM" };
            // Each of the six sources lives on its own child object, named after the SoundMgr
            // field it fills.
            foreach (string field in sources) sound.Set(field, Obj(field, go).AddComponent<AudioSource>());
            sound.Set("lstAudioSF", Assets.Cues).Set("lstBgmClip", Assets.Music);
            return sound;
        }

        /// <summary>The serving game's score board: coins, lives, timer, delivery places.</summary>
        static Game_Player BuildGamePlayer()
        {
            GameObject go = Obj("GamePlayer", null, 0, 2.5f, 5.5f);
            Game_Player gamePlayer = go.AddComponent<Game_Player>();
            GameObject gameUI = Obj("GameUI", go).Inactive();
            gamePlayer.objGameUI = gameUI;
            gamePlayer.txtTimer = Obj("Timer", gameUI).Text();
            Image[] lives = new Image[5];
            // The five hearts sit 0.1 apart, at x = 0 to 0.4.
            for (int i = 0; i < lives.Length; i++) lives[i] = Obj("Life" + i, gameUI, i * 0.1f).AddComponent<Image>();
            GameObject coin = Obj("Coin", gameUI);
            Animator coinAnim = coin.AddComponent<Animator>();
            // CoinReceiver shares the Coin object with the Animator, which BuildServing looks up
            // by the name Coin to give clips whose EarnCoin and PlayEarnCoinSound events reach
            // this object.
            coin.AddComponent<CoinReceiver>().Set("parent", gamePlayer);
            gamePlayer.Set("txtScore", Obj("Score", gameUI).Tmp()).Set("objLife", lives)
                .Set("matHeart", Mat("Heart")).Set("matHeartEmpty", Mat("HeartEmpty"))
                .Set("objTrayEffect", Obj("TrayEffect", go).Inactive()).Set("animCoin", coinAnim)
                .Set("animHeart", Obj("Heart", gameUI).AddComponent<Animator>());
            return gamePlayer;
        }

        /// <summary>The ranking board of the serving game: five rows, the player's row, the popup.</summary>
        static RankingManager BuildRanking()
        {
            GameObject go = Obj("Ranking", null, 0, 1.5f, 7);
            RankingManager rank = go.AddComponent<RankingManager>();
            GameObject screen = Obj("Screen", go).Inactive();
            Material[] grades = { Mat("Grade0"), Mat("Grade1"), Mat("Grade2"), Mat("Grade3") };
            RankingInfo[] rows = new RankingInfo[5];
            // The loop runs once more than the number of rows: i = 0 to 4 make Row0 to Row4, and i
            // = 5 makes MyRow at y = -0.5, which is stored as myRankInfo instead of in rows.
            for (int i = 0; i <= rows.Length; i++)
            {
                GameObject row = Obj(i < rows.Length ? "Row" + i : "MyRow", screen, 0, -0.1f * i);
                row.AddComponent<Image>();
                RankingInfo info = row.AddComponent<RankingInfo>();
                TMPro.TextMeshProUGUI[] texts = { Obj("Order", row).Tmp(), Obj("Score", row).Tmp(), Obj("Time", row).Tmp(), Obj("Regtime", row).Tmp() };
                info.Set("txtRankInfo", texts).Set("imgRank", Obj("Grade", row).AddComponent<Image>())
                    .Set("matGrade", grades).Set("matLayout", Mat("Layout"));
                if (i < rows.Length) rows[i] = info;
                else rank.Set("myRankInfo", info);
            }
            GameObject popup = Obj("Popup", screen).Inactive();
            popup.AddComponent<RankingPopup>().Set("objOldGrade", Row("Old", popup, 4)).Set("objNewGrade", Row("New", popup, 4));
            // Replay sits at slot 0 (x = 0) and Close at slot 1 (x = 0.2); Close calls
            // OnButton_Yes.
            Button(screen, "BtnReplay", 0, () => rank.PlayRegame());
            Button(screen, "BtnClose", 1, () => rank.OnButton_Yes());
            return rank.Set("textStaticField", new TMPro.TextMeshProUGUI[0]).Set("rankInfo", rows).Set("objScreen", screen)
                .Set("txtExplain", Obj("Explain", screen).Tmp()).Set("popup", popup.GetComponent<RankingPopup>());
        }
    }
}
