/*
 * Drives the menu, the pause window, a hand and the idle movie through Play's typed commands. It
 * checks which panels are active, which toggle images show, the VRConfig values and the engine's
 * quit flag. One test chooses settings in a first start and checks them again in a second start
 * that reuses the same preferences file. Every path under Player_Canvas is built from the UI
 * prefix.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class MenuTests
    {
        const string UI = "Player_Canvas/UI/";

        /// <summary>
        /// Returns the host's text description of a setting toggle's State child; the tests look
        /// for "image=Selected" or "image=Normal" in it.
        /// </summary>
        static string Image(string toggle) { return Host.Commands.Describe(Find(UI + "Setting/" + toggle + "/State")); }

        [Fact]
        public void MenuPanelsAndTheChosenPlaySettingsComeBackAtTheNextStart()
        {
            Start();
            // A pointer move onto a button, a click and a short wait open a panel. Solo replaces
            // Menu rather than stacking on it.
            Do("move L " + UI + "Menu/BtnSolo", "click L", "wait 0.2");
            Assert.True(Shown(UI + "Solo"));
            Assert.False(Shown(UI + "Menu"));
            Do("move L " + UI + "Solo/BtnBack", "click L", "wait 0.2",
               "move L " + UI + "Menu/BtnSetting", "click L", "wait 0.2");
            Assert.True(Shown(UI + "Setting"));
            // A fresh preferences file starts with Single and Six selected.
            Assert.Contains("image=Selected", Image("BtnSingle"));
            Assert.Contains("image=Selected", Image("BtnSix"));

            // Choosing Online deselects Single, so each pair of toggles behaves as a one-of-two
            // choice.
            Do("move L " + UI + "Setting/BtnOnline", "click L", "wait 0.2",
               "move L " + UI + "Setting/BtnUnlimit", "click L", "wait 0.2");
            Assert.Contains("image=Normal", Image("BtnSingle"));
            Assert.Contains("image=Selected", Image("BtnOnline"));

            // keepSettings leaves PlayerPrefs.FilePath at the previous run's file. Play.Start
            // first resets playmode and gametype to 0, so reading 1 here proves the Online and
            // Unlimit choices were loaded back.
            Start(keepSettings: true);
            Assert.Equal(1, VRConfig.playmode);
            Assert.Equal(1, VRConfig.gametype);
            // This half uses the right hand, so the menu is also checked with the right pointer.
            Do("move R " + UI + "Menu/BtnSetting", "click R", "wait 0.2");
            Assert.Contains("image=Selected", Image("BtnOnline"));
            Assert.Contains("image=Selected", Image("BtnUnlimit"));
            Assert.Contains("image=Normal", Image("BtnSix"));
            Do("move R " + UI + "Setting/BtnBack", "click R", "wait 0.2",
               "move R " + UI + "Menu/BtnSolo", "click R", "wait 0.2");
            // With Online saved, the Solo button opens the Online panel instead of Solo.
            Assert.True(Shown(UI + "Online"));
            Assert.False(Shown(UI + "Solo"));
            Assert.Empty(Engine.Exceptions);
        }
        /// <summary>Starts the tomato lesson from the menu and waits for it to begin.</summary>
        static void StartLesson()
        {
            // Recipe0 starts the tomato lesson. Three seconds let it load, and gamemode then reads
            // 0 for the guided lesson.
            Do("move L " + UI + "Menu/BtnSolo", "click L", "wait 0.2",
               "move L " + UI + "Solo/Recipe0", "click L", "wait 3");
            Assert.Equal(0, VRConfig.gamemode);
        }

        [Fact]
        public void PauseExitQuestionAndTheWaysBackToTheMenu()
        {
            Start();
            StartLesson();
            // The pause button is pressed by a grab and a release, not a click. A second press
            // with the hand still on it closes the window again.
            Do("move L Player/PauseBtn", "grab L", "wait 0.1", "release L", "wait 0.2");
            Assert.True(Shown("Player/PauseUI"));
            Do("grab L", "wait 0.1", "release L", "wait 0.2");
            Assert.False(Shown("Player/PauseUI"));

            // Exit asks first; No goes back to the pause window.
            Do("grab L", "wait 0.1", "release L", "wait 0.2",
               "move R Player/PauseUI/BtnExit", "grab R", "wait 0.1", "release R", "wait 0.1");
            // ExitPop is shown and hidden through its CanvasGroup alpha, not by activation, so the
            // test reads 1 when open and 0 after No.
            Assert.Equal(1f, Find("Player/PauseUI/ExitPop").GetComponent<CanvasGroup>().alpha);
            Do("move R Player/PauseUI/BtnNo", "grab R", "wait 0.1", "release R", "wait 0.5");
            Assert.Equal(0f, Find("Player/PauseUI/ExitPop").GetComponent<CanvasGroup>().alpha);
            // While the question is hidden, the Yes button's collider is disabled.
            Assert.False(Find("Player/PauseUI/BtnYes").GetComponent<Collider>().enabled);

            // The bell leaves the lesson for the menu.
            Do("move R Player/PauseUI/CheatBell", "grab R", "wait 0.1", "release R", "wait 5");
            Assert.False(Shown("Player/PauseUI"));
            Assert.True(Shown(UI + "Solo"));
            Assert.Equal(Vector3.zero, Find("Player").transform.position);

            // So does the shelf tomato dropped into the cheat bin.
            Do("move L " + UI + "Solo/Recipe0", "click L", "wait 3",
               "move R Cook/Pre_Tomato/tomato_on_shelf", "grab R", "wait 0.1",
               "move R KitchenPos/Cheat", "wait 0.1", "release R", "wait 5");
            Assert.True(Shown(UI + "Solo"));

            // Yes ends the game.
            Do("move L Player/PauseBtn", "grab L", "wait 0.1", "release L",
               "move R Player/PauseUI/BtnExit", "grab R", "wait 0.1", "release R",
               "move R Player/PauseUI/BtnYes", "grab R", "wait 0.2");
            // Once QuitRequested is set, Play.Do stops stepping frames for any remaining waits.
            Assert.True(Engine.QuitRequested);
            Assert.Empty(Engine.Exceptions);

            // On a fresh start in the menu, Escape alone also requests quitting.
            Start();
            Do("key Escape", "wait 0.1");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void AHandTakesAnObjectWithABodyButNoInteractable()
        {
            Start();
            // The bare object has only a Rigidbody. A scripted grab still attaches it, makes the
            // body kinematic while held, and detaching turns that off again.
            GameObject box = new GameObject("Box");
            Rigidbody body = box.AddComponent<Rigidbody>();
            Valve.VR.InteractionSystem.Hand hand = Host.Commands.HandOf("R");
            hand.AttachObject(box, Valve.VR.InteractionSystem.GrabTypes.Scripted);
            Assert.True(hand.ObjectIsAttached(box));
            Assert.True(body.isKinematic);
            hand.DetachObject(box);
            Assert.False(body.isKinematic);
        }

        [Fact]
        public void TheMovieShowsAfterThirtySecondsStillInTheMenu()
        {
            Start();
            // Idling 29 seconds leaves the movie hidden and 31 shows it. Moving the head to 0 1.6
            // 0.3 hides it again.
            Do("wait 29");
            Assert.False(Shown("Movie"));
            Do("wait 2");
            Assert.True(Shown("Movie"));
            Do("move head 0 1.6 0.3", "wait 0.1");
            Assert.False(Shown("Movie"));
        }
    }
}
