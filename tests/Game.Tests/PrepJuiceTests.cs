/*
 * Plays the fruit preparation and juice lessons, recipes 0 to 3, from the menu through to free
 * study. Along the way it checks GameMgr's step number, success and fail counts, score, timer text
 * and star animation. Lesson, Carry, Dial and Pour wrap the hand command sequences every test
 * repeats. Several tests call StudyResult directly after a short wait to skip the guided steps,
 * then wait seven seconds for free study to begin. FreeStudyStarts is the shared check that free
 * study opened with a full timer and the fails carried over from the lesson.
 */
using System.Globalization;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    public class PrepJuiceTests
    {
        static GameMgr Game { get { return GameMgr.GetInstance(); } }

        /// <summary>
        /// The study timer is read as its displayed mm:ss text, e.g. "03:00" when free study opens
        /// and "00:00" after a timeout.
        /// </summary>
        static string Timer { get { return Find("KitchenPos/StudyUI/Timer").GetComponent<UnityEngine.UI.Text>().text; } }

        /// <summary>Chooses the recipe in the menu and waits until its narration reaches the given time.</summary>
        static void Lesson(int recipe, float wait)
        {
            // The wait is formatted with the invariant culture, so 11.5 always becomes "wait
            // 11.5", never "wait 11,5" under a comma-decimal locale.
            Do("move L Player_Canvas/UI/Menu/BtnSolo", "click L", "wait 0.2",
               "move L Player_Canvas/UI/Solo/Recipe" + recipe, "click L", "wait " + wait.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Takes the object with the hand and lets go of it at the place.</summary>
        static void Carry(string hand, string what, string where)
        {
            // The short waits let frames pass between grabbing, moving and releasing. The final
            // 0.2 seconds let the place react to the drop before the caller's next check.
            Do("move " + hand + " " + what, "grab " + hand, "wait 0.1", "move " + hand + " " + where, "wait 0.1", "release " + hand, "wait 0.2");
        }

        /// <summary>
        /// The trigger inside the blender where fruit is dropped, shared by the juice tests.
        /// </summary>
        const string Blender = "Cook/Cook_Juice/blender/blender_trigger";

        /// <summary>Presses the blender's dial (a grab) and waits.</summary>
        static void Dial(string wait)
        {
            // The wait text goes into the command unchanged, so Dial("1") ends with "wait 1".
            Do("move L Cook/Cook_Juice/blender/blender_dial", "grab L", "wait 0.1", "release L", "wait " + wait);
        }

        /// <summary>Takes the blender cup with the right hand and tips it over the glass on the tray.</summary>
        static void Pour()
        {
            // The glass's position is read live and the hand goes 0.3 above it: a glass at 1 1 5
            // gives "move R 1 1.3 5". Turning 90 about x tips the cup for 0.2 seconds before it is
            // turned back and released.
            Vector3 p = Find("Cook/Cook_Juice/glass_trans").transform.position;
            Do("move R Cook/Cook_Juice/blender_cup", "grab R", "wait 0.1", string.Format(CultureInfo.InvariantCulture, "move R {0} {1} {2}", p.x, p.y + 0.3f, p.z),
               "turn R 90 0 0", "wait 0.2", "turn R 0 0 0", "release R");
        }

        static void FreeStudyStarts(int fails)
        {
            // Free study has gamemode 2 and opens with the full 03:00. The fail count passed in is
            // what the guided lesson left behind.
            Assert.Equal(2, VRConfig.gamemode);
            Assert.True(Shown("KitchenPos/StudyUI"));
            Assert.Equal("03:00", Timer);
            Assert.Equal(fails, Game.nResult_Failed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TomatoPrep_BoardCutStore_ThenFreeStudy()
        {
            Start();
            // At 11.5 seconds the narration has reached step 2, where the shelf tomato is
            // highlighted.
            Lesson(0, 11.5f);
            Assert.Equal(2, Game.nCurStepNo);
            Assert.True(Shown("Cook/Pre_Tomato/tomato_on_shelf/Effect"));
            // The knife is the wrong object at step 2 and counts one fail.
            Do("move L Cook/Pre_Tomato/knife", "grab L", "wait 0.1", "release L");
            Assert.Equal(1, Game.nResult_Failed);

            Carry("R", "Cook/Pre_Tomato/tomato_on_shelf", "Cook/Pre_Tomato/board_trigger");
            // With the tomato on the board, 5.5 seconds bring step 3 and the knife's highlight.
            Do("wait 5.5");
            Assert.Equal(3, Game.nCurStepNo);
            Assert.True(Shown("knife/Effect"));
            // Holding the knife, the left hand goes into the board tomato, out to -1 1.5 5.2 and
            // in again. The two passes leave three pieces, tomato_cut0 to tomato_cut2, and the
            // long wait reaches step 5.
            Do("move L knife", "grab L", "wait 0.1", "move L tomato_on_board(Clone)", "wait 0.5",
               "move L -1 1.5 5.2", "wait 0.1", "move L tomato_on_board(Clone)", "wait 9.5");
            Assert.Equal(5, Game.nCurStepNo);
            Assert.True(Shown("tomato_on_board(Clone)/tomato_cut2/Effect"));
            // All three pieces go to the store. The knife fail is still the only fail when free
            // study starts.
            for (int i = 0; i < 3; i++) Carry("R", "tomato_on_board(Clone)/tomato_cut" + i, "Cook/Pre_Tomato/store");
            Do("wait 6.5");
            FreeStudyStarts(1);
        }

        [Fact]
        public void PineapplePrep_FiveCutsSixPieces_ThenFreeStudy()
        {
            Start();
            Lesson(1, 11.5f);
            Assert.True(Shown("Cook/Pre_Pineapple/pineapple_on_shelf/Effect"));
            // The pineapple is dropped on the same board trigger that the tomato lesson uses.
            Carry("R", "Cook/Pre_Pineapple/pineapple_on_shelf", "Cook/Pre_Tomato/board_trigger");
            Do("wait 5.5", "move L Cook/Pre_Tomato/knife", "grab L", "wait 0.1");
            // Each loop is one pass of the knife into the fruit and back out to the same point.
            // Five passes leave six pieces, pineapple_cut0 to pineapple_cut5.
            for (int i = 0; i < 5; i++) Do("move L pineapple_on_board(Clone)", "wait 0.4", "move L -1 1.5 5.2", "wait 0.1");
            Assert.Equal(2, Game.nResult_Success);
            Do("wait 9");
            Assert.Equal(5, Game.nCurStepNo);
            for (int i = 0; i < 6; i++) Carry("R", "pineapple_on_board(Clone)/pineapple_cut" + i, "Cook/Pre_Pineapple/store");
            Do("wait 6.5");
            FreeStudyStarts(0);
        }

        [Fact]
        public void TomatoJuice_GlassFruitDialPour_ThenFreeStudy()
        {
            Start();
            Lesson(2, 11.5f);
            Assert.True(Shown("Cook/Cook_Juice/glass_cup/Effect"));
            Carry("R", "Cook/Cook_Juice/glass_cup", "Cook/Cook_Juice/glass_trigger");
            Do("wait 5.5");
            Assert.Equal(3, Game.nCurStepNo);
            Assert.True(Shown("Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage/Effect"));
            // Three drops from the same storage path each count into the blender, and its label
            // then reads "3/3".
            for (int i = 0; i < 3; i++) Carry("R", "Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage", Blender);
            Assert.Equal("3/3", Find("Cook/Cook_Juice/blender/count").GetComponent<TMPro.TextMeshProUGUI>().text);
            Do("wait 5.5");
            Assert.True(Shown("Cook/Cook_Juice/blender/Effect_dial"));
            // One second after the dial press, tomato juice shows on the blade. 7.5 more seconds
            // reach step 5, with water in the blender cup.
            Dial("1");
            Assert.True(Shown("Cook/Cook_Juice/blender/blender_blade/tomato_juice"));
            Do("wait 7.5");
            Assert.Equal(5, Game.nCurStepNo);
            Assert.True(Shown("Cook/Cook_Juice/blender_cup/water"));
            Pour();
            // Pouring moves the liquid: t_juice appears in the glass and the blender cup's water
            // is hidden.
            Assert.True(Shown("glass_cup/t_juice"));
            Assert.False(Shown("blender_cup/water"));
            Do("wait 15");
            FreeStudyStarts(0);
        }

        [Fact]
        public void PineappleJuice_AWrongFruitIsAFailAndGoesBack_ThenFreeStudy()
        {
            Start();
            Lesson(3, 11.5f);
            Carry("R", "Cook/Cook_Juice/glass_cup", "Cook/Cook_Juice/glass_trigger");
            Do("wait 5.5");
            // The storage position is captured before the carry, so the test can check that the
            // wrong tomato returns there.
            Vector3 shelf = Find("Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage").transform.position;
            Carry("R", "Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage", Blender);
            Do("wait 1");
            // In the pineapple lesson the tomato is a fail, and within a second it is back at its
            // storage spot.
            Assert.Equal(1, Game.nResult_Failed);
            Assert.Equal(shelf, Find("tomato_on_stroage").transform.position);
            for (int i = 0; i < 3; i++) Carry("R", "Cook/Cook_Sandwich/Props/Pineapple/pineapple_on_stroage", Blender);
            Do("wait 5.5");
            // 8.5 seconds covers, in one wait, the 1 plus 7.5 that the tomato juice test waits in
            // two parts.
            Dial("8.5");
            Pour();
            Assert.True(Shown("glass_cup/p_juice"));
            Do("wait 15");
            FreeStudyStarts(1);
        }

        [Fact]
        public void FreeStudy_TheNewShelfPineappleGoesOnTheBoardAfterTheFifthCut()
        {
            Start();
            Lesson(1, 4.5f);
            // StudyResult called 4.5 seconds in skips the guided steps; seven seconds later free
            // study is running.
            Game.StudyResult();
            Do("wait 7");
            Carry("R", "Cook/Pre_Pineapple/pineapple_on_shelf", "Cook/Pre_Tomato/board_trigger");
            Do("move L Cook/Pre_Tomato/knife", "grab L", "wait 0.1");
            for (int i = 0; i < 5; i++) Do("move L pineapple_on_board(Clone)", "wait 0.4", "move L -1 1.5 5.2", "wait 0.1");
            // After the fifth cut the board trigger is still enabled. Putting the new shelf_spawn
            // pineapple on it disables it.
            Collider board = Find("Cook/Pre_Tomato/board_trigger").GetComponent<Collider>();
            Assert.True(board.enabled);
            Carry("R", "Cook/Pre_Pineapple/shelf_spawn", "Cook/Pre_Tomato/board_trigger");
            Assert.False(board.enabled);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FreeStudy_TheBlenderRunEmptyMakesNoJuice_AFourthFruitGoesBack()
        {
            Start();
            Lesson(2, 4.5f);
            Game.StudyResult();
            Do("wait 7");
            // The class server's switch (REQ_SWITCH) turns the blender on and off with no fruit in.
            GameObject dial = Find("Cook/Cook_Juice/blender/blender_dial");
            // SendMessage calls the dial's handleSwitch by name, once to start the blender and
            // once to stop it with no fruit inside.
            Transform blade = Find("Cook/Cook_Juice/blender/blender_blade").transform;
            dial.SendMessage("handleSwitch");
            Do("wait 0.2");
            dial.SendMessage("handleSwitch");
            Do("wait 0.6");
            Quaternion stopped = blade.rotation;
            Do("wait 0.2");
            // The blade's rotation, unchanged over 0.2 seconds, shows it has stopped. The cup
            // stays without water.
            Assert.Equal(stopped, blade.rotation);
            Assert.False(Shown("Cook/Cook_Juice/blender_cup/water"));

            for (int i = 0; i < 3; i++) Carry("R", "Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage", Blender);
            // A fourth stored tomato, as the store makes one for each piece put in it.
            Vector3 shelf = Find("Cook/Cook_Sandwich/Props/Tomato").transform.position;
            // Unity names the instance tomato_on_stroage(Clone), which the next carry finds by
            // that name.
            Object.Instantiate(Resources.Load<GameObject>("Thema/tomato_on_stroage"), shelf, Quaternion.identity);
            Do("wait 0.1");
            Carry("R", "tomato_on_stroage(Clone)", Blender);
            Do("wait 1");
            // A fourth fruit is a fail. It returns to where it was spawned, and the count stays at
            // 3/3.
            Assert.Equal(1, Game.nResult_Failed);
            Assert.Equal(shelf, Find("tomato_on_stroage(Clone)").transform.position);
            Assert.Equal("3/3", Find("Cook/Cook_Juice/blender/count").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FreeStudy_AMistakeIsCounted_TheTimeoutCountsAndRestartsTheRound()
        {
            Start();
            Lesson(0, 4.5f);
            Game.StudyResult();
            Do("wait 7");
            FreeStudyStarts(0);
            Vector3 home = Find("Cook/Pre_Tomato/knife").transform.position;
            // In free study the knife in the store is a wrong drop: one fail, and the knife goes
            // back to its home position.
            Carry("R", "Cook/Pre_Tomato/knife", "Cook/Pre_Tomato/store");
            Do("wait 1");
            Assert.Equal(1, Game.nResult_Failed);
            Assert.Equal(home, Find("knife").transform.position);

            GameObject cook = Find("Cook");
            // Cutting the remaining time to 0.05 seconds forces the timeout within the two-second
            // wait. The timeout adds the second fail and shows 00:00.
            Game.CurrentLimitTimer = 0.05f;
            Do("wait 2");
            Assert.Equal(2, Game.nResult_Failed);
            Assert.Equal("00:00", Timer);
            Do("wait 10");
            // Ten seconds later Cook is a different object, so the round was rebuilt. Free study
            // restarts with both fails kept.
            Assert.NotEqual(cook, Find("Cook"));
            FreeStudyStarts(2);
        }

        [Fact]
        public void Result_ScoreAndStars_ThenTheMenuWithTheCafeGrade()
        {
            Start();
            // Grade 2 is set before the lesson. The result first shows Cafe0, and back in the menu
            // Cafe2 replaces it.
            VRConfig.grade = 2;
            Lesson(2, 4.5f);
            Game.StudyResult();
            Do("wait 7");
            // Putting the glass into the blender is the one fail. The score is 100 − 3 × 1 = 97,
            // which is at least 90, so five stars.
            Carry("R", "Cook/Cook_Juice/glass_cup", Blender);
            Do("wait 1");
            Carry("R", "glass_cup", "Cook/Cook_Juice/glass_trigger");
            for (int i = 0; i < 3; i++) Carry("R", "Cook/Cook_Sandwich/Props/Tomato/tomato_on_stroage", Blender);
            Dial("4");
            Pour();
            Do("wait 0.1");
            Assert.Equal(97, Game.nGameScore);
            Assert.Contains("animation=Star5", Host.Commands.Describe(Find("Cook/GameResult/Star")));
            Assert.True(Shown("CafeUpgrade/Cafe0"));

            // 9.5 seconds after the result, the Solo menu is back and the Player is at the origin.
            Do("wait 9.5");
            Assert.True(Shown("Player_Canvas/UI/Solo"));
            Assert.Equal(Vector3.zero, Find("Player").transform.position);
            Assert.True(Shown("CafeUpgrade/Cafe2"));
            Assert.False(Shown("CafeUpgrade/Cafe0"));
            // A second lesson in the same run has a new result board: its free study counts down.
            Lesson(0, 4.5f);
            Game.StudyResult();
            Do("wait 7");
            FreeStudyStarts(0);
            Do("wait 2");
            // The remaining time is sampled after two seconds and must fall by 10, within 0.05,
            // over the next ten seconds.
            float left = Game.CurrentLimitTimer;
            Do("wait 10");
            Assert.Equal(left - 10, Game.CurrentLimitTimer, 0.05f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PickUp_AWrongGrabFailsOncePerFiveSeconds_NotWhileTheStepIsExplained()
        {
            Start();
            Lesson(0, 11.5f);
            // Two knife grabs 0.2 seconds apart count a single fail. A grab five seconds later
            // counts again.
            Do("move L Cook/Pre_Tomato/knife", "grab L", "wait 0.1", "release L", "wait 0.1", "grab L", "wait 0.1", "release L");
            Assert.Equal(1, Game.nResult_Failed);
            Do("wait 5", "grab L", "wait 0.1", "release L");
            Assert.Equal(2, Game.nResult_Failed);
            // "tomato" is in the shelf tomato's name: right. The success explains until the next step's clip ends.
            Do("wait 2.5");
            Carry("R", "Cook/Pre_Tomato/tomato_on_shelf", "Cook/Pre_Tomato/board_trigger");
            // At the next step the shelf tomato's copy is a wrong grab. It is not counted while
            // the step is still being explained, but two seconds later it is.
            Do("wait 5", "move R tomato_on_shelf(Clone)", "grab R", "wait 0.1", "release R");
            Assert.Equal(2, Game.nResult_Failed);
            Do("wait 2", "grab R", "wait 0.1", "release R");
            Assert.Equal(3, Game.nResult_Failed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void Result_ScoreIs100LessThreeAFail_StarsAt90_70_50_10()
        {
            Start();
            Animation stars = Find("Cook/GameResult/Star").GetComponent<Animation>();
            // Each row holds fails, expected score and expected stars. Each pair sits on either
            // side of a threshold: 3 fails give 100 − 9 = 91, five stars, and 4 give 88, four
            // stars. 10→70 keeps four stars, 11→67 three, 16→52 three, 17→49 two, 30→10 two and
            // 31→7 one.
            int[,] cases = { { 3, 91, 5 }, { 4, 88, 4 }, { 10, 70, 4 }, { 11, 67, 3 }, { 16, 52, 3 }, { 17, 49, 2 }, { 30, 10, 2 }, { 31, 7, 1 } };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                Game.nResult_Failed = cases[i, 0];
                // Result is called directly on the fresh scene with no lesson played, so only the
                // fail count drives the score.
                Game.Result();
                Assert.Equal(cases[i, 1], Game.nGameScore);
                Assert.Equal("Star" + cases[i, 2], stars.clip.name);
            }
        }
    }
}
