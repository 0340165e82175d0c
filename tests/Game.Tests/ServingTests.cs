/*
 * Drives the serving game through typed commands, using the static Play helpers to start the
 * scene, run commands and find objects by path. Each test calls StartGame, which gives a fresh
 * engine and new settings, then acts with the hands and checks the GameMgr singleton, the UI texts
 * and which objects are shown. Put is the basic grab, move and release step; Juice and Serve build
 * on it, and Ring presses a bell. Each test ends by asserting that Engine.Exceptions is empty.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
    /// <summary>The serving game from the menu's Game button: guests, dishes, bells, the end.</summary>
    public class ServingTests
    {
        /// <summary>
        /// GetInstance is called on every use and no instance is kept, so a manager from before a
        /// fresh Start is never held.
        /// </summary>
        internal static GameMgr Mgr { get { return GameMgr.GetInstance(); } }

        internal static string Text(string path) { return Find(path).GetComponent<TMPro.TMP_Text>().text; }

        /// <summary>Starts the serving game from the menu; the ready cue is on.</summary>
        internal static void StartGame()
        {
            Start();
            Do("move L Player_Canvas/UI/Menu/BtnGame", "click L", "wait 2.5");
        }

        /// <summary>Waits for a guest to sit on the chair and order.</summary>
        internal static Guest Ordering(int chair)
        {
            // The chair slot stays null until a guest sits, so it is checked before State; 40 is
            // the limit handed to RunUntil, and "order" labels the failure.
            Assert.True(Engine.RunUntil(() => Mgr.nChairGuestIdx[chair] != null && Mgr.nChairGuestIdx[chair].State == PlayerStatus.Order, 40), "order");
            return Mgr.nChairGuestIdx[chair];
        }

        /// <summary>Takes the object with the right hand and lets go of it at the place (an object or "x y z").</summary>
        internal static void Put(string what, string where)
        {
            // The short waits let frames pass between grab, move and release, and the final 0.3
            // lets the dropped object settle before the next command.
            Do("move R " + what, "grab R", "wait 0.1", "move R " + where, "wait 0.1", "release R", "wait 0.3");
        }

        /// <summary>Rings the chair's bell and waits for the delivery.</summary>
        internal static void Ring(int chair)
        {
            Do("move L KitchenPos/Bell" + chair, "grab L", "wait 0.1", "release L", "wait 2");
        }

        /// <summary>
        /// InvariantCulture keeps a dot as the decimal mark, so (0.3, 1.4, 5) becomes "0.3 1.4 5"
        /// on any machine, in the "x y z" form the move command takes.
        /// </summary>
        internal static string At(Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", p.x, p.y, p.z); }

        /// <summary>Three stored pieces of the fruit into the blender, the dial, then the juice poured
        /// into the glass at its place.</summary>
        static void Juice(string fruit)
        {
            Vector3 row = Find("Cook/Cook_Sandwich/Props/" + fruit).transform.position;
            // The three pieces lie in a row along x from the prop's position, at offsets 0, 0.3
            // and 0.6.
            for (int i = 0; i < 3; i++) Put(At(row + new Vector3(0.3f * i, 0, 0)), "Cook/Cook_Juice/blender/blender_trigger");
            // After the dial the blender gets 3.5 seconds; the cup is held 0.3 above the glass,
            // tipped 90 degrees on x to pour, then set upright before release.
            Do("move L Cook/Cook_Juice/blender/blender_dial", "grab L", "wait 0.1", "release L", "wait 3.5",
               "move R Cook/Cook_Juice/blender_cup", "grab R", "wait 0.1", "move R " + At(Find("Cook/Cook_Juice/glass_cup").transform.position + new Vector3(0, 0.3f, 0)),
               "turn R 90 0 0", "wait 0.3", "turn R 0 0 0", "release R", "wait 0.1");
        }

        /// <summary>Makes the juice the guest at chair 0 ordered (as its bubble shows it), puts it on the
        /// tray and rings the bell.</summary>
        static void Serve(Guest guest)
        {
            // The order is read from the texture name on the bubble's Food image; any name not
            // ending in PineappleJuice is made as tomato.
            string dish = guest.transform.Find("Bubble/Food").GetComponent<Image>().material.mainTexture.name;
            Juice(dish.EndsWith("PineappleJuice") ? "Pineapple" : "Tomato");
            Put("Cook/Cook_Juice/glass_cup", "KitchenPos/Trays/Tray");
            Ring(0);
        }

        [Fact]
        public void AGuestOrdersAJuiceIsServedAtTheBellAndPaysInCoins()
        {
            StartGame();
            Assert.True(Shown("KitchenPos/Ready"));
            Assert.False(VRConfig.isPlay);
            Guest guest = Ordering(0);
            Assert.True(VRConfig.isPlay);
            Assert.True(Shown("Guest(Clone)/Bubble"));
            // A new order's timer starts at 135.
            Assert.Equal("135", Text("Guest(Clone)/Timer/Text"));

            Serve(guest);
            Assert.Equal(PlayerStatus.Eat, guest.State);
            Assert.True(Shown("KitchenPos/Delivery0/DeliveryFood"));
            // Happy, the guest shows its coins to the end of its clip, then pays; the coin clip's
            // state holds to its end.
            Assert.True(Engine.RunUntil(() => guest.State == PlayerStatus.Wait, 10));
            Do("wait 0.5");
            Assert.True(guest.transform.Find("Coin").gameObject.activeInHierarchy);
            Assert.Equal("0", Text("GamePlayer/GameUI/Score"));
            Animator coin = Find("GamePlayer/GameUI/Coin").GetComponent<Animator>();
            Assert.True(Engine.RunUntil(() => Text("GamePlayer/GameUI/Score") == "1", 10));
            Assert.Equal(1, coin.GetInteger("EarnCoin"));
            Assert.Equal(1, Mgr.nEarnCoin);
            Assert.Equal(5, Mgr.GetPlayer().CurrentLife);
            // Unity's overloaded equality makes a destroyed guest compare equal to null, even
            // though the C# reference is still held.
            Assert.True(Engine.RunUntil(() => guest == null, 10));
            Assert.Equal(0, coin.GetInteger("EarnCoin"));
            Assert.Null(Mgr.nChairGuestIdx[0]);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheEndShowsTheRankingThenReplayAndClose()
        {
            StartGame();
            Serve(Ordering(0));
            // Life is 5 at the start, and five rings at chair 2, where nothing was made, are
            // expected to end the game and bring up the ranking.
            for (int i = 0; i < 5; i++) Ring(2);
            Assert.False(VRConfig.isPlay);
            Assert.True(Shown("Ranking/Screen"));
            Assert.Equal("1", Text("Ranking/Screen/Row0/Score"));
            Assert.Equal("0", Text("Ranking/Screen/Row1/Score"));
            Assert.Equal("1", Text("Ranking/Screen/MyRow/Order"));

            // Replay takes 6.5 seconds, and BtnClose later takes 5, before the checks on the
            // screens.
            Do("move L Ranking/Screen/BtnReplay", "click L", "wait 6.5");
            Assert.False(Shown("Ranking/Screen"));
            Assert.True(VRConfig.isPlay);
            Assert.Equal(5, Mgr.GetPlayer().CurrentLife);
            Serve(Ordering(0));
            Assert.True(Engine.RunUntil(() => Text("GamePlayer/GameUI/Score") == "1", 10));
            for (int i = 0; i < 5; i++) Ring(2);
            Assert.True(Shown("Ranking/Screen"));
            // In the second run a score of 1 is ranked second: Row1 holds it and MyRow's order is
            // 2.
            Assert.Equal("1", Text("Ranking/Screen/Row1/Score"));
            Assert.Equal("2", Text("Ranking/Screen/MyRow/Order"));
            Do("move L Ranking/Screen/BtnClose", "click L", "wait 5");
            Assert.False(Shown("Ranking/Screen"));
            Assert.True(Shown("Player_Canvas/UI/Menu"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PropsComeBackToTheirPlaces()
        {
            StartGame();
            const string Dish = "Cook/Cook_Sandwich/Dish";
            GameObject taken = Find(Dish);
            Vector3 home = taken.transform.position;
            // Carrying the dish away for 1.2 seconds is expected to bring a new dish to its home
            // place, listed in lst_Dish; the carried one is then let go below the floor and
            // destroyed.
            Do("move R " + Dish, "grab R", "wait 0.1", "move R 0 1.4 5", "wait 1.2");
            GameObject fresh = Find(Dish);
            Assert.NotSame(taken, fresh);
            Assert.Equal(home, fresh.transform.position);
            Assert.Contains(fresh, Mgr.dishmanager.lst_Dish);
            Do("move R 0 -0.1 5", "release R", "wait 0.1");
            Assert.True(taken == null);

            const string Ladle = "Cook/Cook_Ramen/Dynamic/Ladle", Cup = "Cook/Cook_Juice/blender_cup";
            // The array holds pairs of an object path and where to drop it; an empty place means
            // straight down to y -0.1 under the object itself. After each drop, the object must be
            // back where it started.
            string[] drops = { Ladle, "0 -0.1 8", "Cook/Cook_Ramen/Dynamic/Ramen_Spoon", "Cook/Cook_Ramen/SpoonRest", Cup, "Cook/Cook_Juice/blender_reposit", Cup, "", Ladle, "" };
            for (int i = 0; i < drops.Length; i += 2)
            {
                Vector3 place = Find(drops[i]).transform.position;
                Put(drops[i], drops[i + 1] != "" ? drops[i + 1] : At(new Vector3(place.x, -0.1f, place.z)));
                Do("wait 1");
                Assert.Equal(place, Find(drops[i]).transform.position);
            }
            Juice("Tomato");
            Assert.Equal(0, Find("Cook/Cook_Juice/glass_cup").GetComponent<GlassCup>().nFoodNum);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
