/*
 * Drives the serving game's scene through the shared helpers and checks its rules by reading the
 * manager, components and which UI objects are shown. Most tests call StartGame, act through
 * simulated hands or direct component calls, and advance time with "wait" steps. All but the
 * ranking test end by asserting that no engine exception was recorded.
 */
using UnityEngine;
using Xunit;
using static Game.Tests.Play;
using static Game.Tests.ServingTests;

namespace Game.Tests
{
    /// <summary>The serving game's rules: what a dish is judged to be, lives, the clock, the ranking.</summary>
    public class ServingRulesTests
    {
        [Fact]
        public void AWrongDishOrAnEmptyChairCostsALife()
        {
            StartGame();
            Guest guest = Ordering(0);
            GameObject glass = Find("Cook/Cook_Juice/glass_cup");
            Put("Cook/Cook_Juice/glass_cup", "KitchenPos/Trays/Tray");
            // Ringing bell 0 judges the tray for guest 0. The lone juice glass counts as a wrong
            // dish, so life drops to 4, the glass is destroyed, the tray list is emptied and the
            // guest returns to waiting with no bubble.
            Ring(0);
            Assert.Equal(4, Mgr.GetPlayer().CurrentLife);
            Assert.True(glass == null);
            Assert.Empty(Mgr.in_tray_object);
            Assert.Equal(PlayerStatus.Wait, guest.State);
            Assert.False(Shown("Guest(Clone)/Bubble"));
            Assert.False(Shown("GamePlayer/GameUI/Life4"));

            // Bell 1 has no guest seated, and that empty chair costs another life, while the score
            // stays at 0.
            Ring(1);
            Assert.Equal(3, Mgr.GetPlayer().CurrentLife);
            Assert.Equal("0", Text("GamePlayer/GameUI/Score"));

            // Held by both hands at once, the bell rings once.
            Do("move L KitchenPos/Bell1", "grab L", "move R KitchenPos/Bell1", "grab R", "wait 0.1", "release R", "release L", "wait 2");
            // Both hands grab and release the same bell, yet life falls by only one, from 3 to 2.
            Assert.Equal(2, Mgr.GetPlayer().CurrentLife);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ASandwichCountsOnlyWithAllItsLayersAndASteakOnlyBakedAndSeasoned()
        {
            StartGame();
            const string S = "Cook/Cook_Sandwich/";
            // The spot 0.25 to the right of the first bread, so At can later pick up a second
            // bread for the top layer.
            Vector3 second = Find(S + "Props/Bread/bread").transform.position + new Vector3(0.25f, 0, 0);
            Put(S + "Props/Bread/bread", S + "Dish");
            Put(S + "Props/Cabbage/Cabbage_leaves", S + "Dish");
            Put(S + "Props/Tomato/tomato_on_stroage", S + "Dish");
            Put(At(second), S + "Dish");
            Dish_Free sandwich = Find(S + "Dish").GetComponent<Dish_Free>();
            // Bread, cabbage, tomato and bread are stacked, but the dish still reports no success
            // and an nFoodNum of -1.
            Assert.False(sandwich.GetSuccess());
            Assert.Equal(-1, sandwich.nFoodNum);

            const string T = "Cook/Cook_Steak/";
            Put(T + "Interactive/Steak", T + "Interactive/Dish");
            Dish_Free steak = Find(T + "Interactive/Dish").GetComponent<Dish_Free>();
            // A raw steak on the plate gets nFoodNum 4 but no success, because it has been neither
            // baked nor seasoned.
            Assert.Equal(4, steak.nFoodNum);
            Assert.False(steak.GetSuccess());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheBlenderRunEmptyMakesNoJuice_ItsJuiceMayMeetAColliderAtTheSceneRoot()
        {
            StartGame();
            blender_blade blade = Find("Cook/Cook_Juice/blender/blender_blade").GetComponent<blender_blade>();
            blade.Switch_On();
            blade.Switch_Off();
            // Switching the blade on and off with nothing inside leaves the cup's water hidden.
            Assert.False(Shown("Cook/Cook_Juice/blender_cup/water"));

            // A counter at the scene's root, an Obi collider, under the juice the blender makes.
            Vector3 juice = Find("Cook/Cook_Juice/blender/juice_trans").transform.position;
            // A 0.3 by 0.05 by 0.3 box with no parent sits one unit below juice_trans and carries
            // an Obi collider.
            Host.Build.Box(Host.Build.Obj("counter", null, juice.x, juice.y - 1, juice.z), 0.3f, 0.05f, 0.3f).AddComponent<Obi.ObiCollider>();
            Vector3 row = Find("Cook/Cook_Sandwich/Props/Tomato").transform.position;
            // Three items are taken from a row that starts at the tomato and steps 0.3 along x,
            // and each is dropped into the blender trigger.
            for (int i = 0; i < 3; i++) Put(At(row + new Vector3(0.3f * i, 0, 0)), "Cook/Cook_Juice/blender/blender_trigger");
            Do("move L Cook/Cook_Juice/blender/blender_dial", "grab L", "wait 0.1", "release L", "wait 3.5");
            Assert.True(Shown("Cook/Cook_Juice/blender_cup/water"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ASteakTakenOffThePanWhileItBakesStopsTheBake()
        {
            StartGame();
            const string T = "Cook/Cook_Steak/";
            // Pressing the gas switch first lets the pan start baking, which shows its gauge.
            Do("move L " + T + "Interactive/Gasrange/Meat_Gasrange_Switch", "grab L", "wait 0.1", "release L", "wait 0.1");
            Put(T + "Interactive/Steak", T + "DropObject/Pan");
            Assert.True(Shown(T + "DropObject/Pan/Gauge"));
            // Moving the steak to a free point off the pan hides the gauge within half a second.
            Put(T + "Interactive/Steak", "3.4 1.5 6.5");
            Do("wait 0.5");
            Assert.False(Shown(T + "DropObject/Pan/Gauge"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AfterSixMinutesGuestsStillOrderAndTheSixMinuteGameEndsAtNoTime()
        {
            StartGame();
            // A timer of 400 is past six minutes, which gives level 6 and a guest timer showing
            // 120.
            Mgr.GetPlayer().CurrentTimer = 400;
            Ordering(0);
            Assert.Equal(6, Mgr.GetLevel());
            Assert.Equal("120", Text("Guest(Clone)/Timer/Text"));

            // With only 0.5 left on the limit timer, 1.5 seconds ends play and shows the ranking.
            Mgr.GetPlayer().CurrentLimitTimer = 0.5f;
            Do("wait 1.5");
            Assert.False(VRConfig.isPlay);
            Assert.True(Shown("Ranking/Screen"));
            Assert.False(Shown("Guest(Clone)/Bubble"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheRankingKeepsTheTopFiveInOrderSavedAndRaisesTheGrade()
        {
            Start();
            RankingManager rank = Find("Ranking").GetComponent<RankingManager>();
            // Of six scores only the top five are kept, and both 50s stay. The last score, 10,
            // lands at order 6 and raises the grade to 3.
            foreach (int score in new[] { 20, 50, 35, 50, 90, 10 })
            {
                rank.ShowRankUI(score);
                Do("wait 0.02");
            }
            // The kept ranks are stored as a serialized array under the "RankingScore" key.
            RankData[] saved = Serializer.Deserialize<RankData[]>(PlayerPrefs.GetString("RankingScore"));
            Assert.Equal(new[] { 90, 50, 50, 35, 20 }, System.Array.ConvertAll(saved, r => r.score));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, System.Array.ConvertAll(saved, r => r.order));
            Assert.Equal("90", Text("Ranking/Screen/Row0/Score"));
            Assert.Equal("6", Text("Ranking/Screen/MyRow/Order"));
            Assert.Equal(3, VRConfig.grade);
            Assert.True(Shown("Ranking/Screen/Popup/New3"));
            Assert.False(Shown("Ranking/Screen/Popup/Old3"));
        }
    }
}
