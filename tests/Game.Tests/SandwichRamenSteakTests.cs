/*
 * Plays the sandwich, ramen and steak lessons, recipes 4 to 6, and unit-checks single components
 * built on the fly with Host.Build. Lesson restarts the engine and picks a recipe. Step polls
 * until GameMgr reaches a step number, then waits four seconds for its hint. Put, Turn, Sprinkle
 * and Touch wrap the hand actions, and StudyResult and Result are the shared end checks for the
 * guided lesson and the free study after it. The last tests attach Cook, RamenSet,
 * RamenLadleEvent, CabbageLeaves and RotateEvent to bare objects and call their members directly.
 */
using Host;
using UnityEngine;
using Valve.VR.InteractionSystem;
using Xunit;
using static Game.Tests.Play;
using static Host.Build;

namespace Game.Tests
{
    public class SandwichRamenSteakTests
    {
        const string Sandwich = "Cook/Cook_Sandwich/", Ramen = "Cook/Cook_Ramen/", Steak = "Cook/Cook_Steak/";
        /// <summary>
        /// The sandwich target sits under the cloned completed dish, so each sandwich test puts the
        /// dish on its place before using this path.
        /// </summary>
        const string Set = "Cook/completed_dish(Clone)/sandwich_set";

        /// <summary>Starts the lesson from the menu.</summary>
        static void Lesson(int recipe)
        {
            Start();
            Do("move L Player_Canvas/UI/Menu/BtnSolo", "click L", "wait 0.2",
               "move L Player_Canvas/UI/Solo/Recipe" + recipe, "click L", "wait 3");
        }

        /// <summary>Waits for the lesson to reach the step and show its hint.</summary>
        static void Step(int step)
        {
            // The message names the step that was never reached. The four-second wait afterwards
            // lets the step's hint show before the next action.
            Assert.True(Engine.RunUntil(() => GameMgr.GetInstance().nCurStepNo == step, 30), "step " + step);
            Do("wait 4");
        }

        /// <summary>Takes the object with the right hand, carries it there and lets it go.</summary>
        static void Put(string what, string where)
        {
            // Uses the right hand only, so a caller can keep something held in the left.
            Do("move R " + what, "grab R", "wait 0.1", "move R " + where, "wait 0.1", "release R", "wait 0.1");
        }

        /// <summary>Grabs and lets go of something in place (a knob).</summary>
        static void Turn(string knob)
        {
            Do("move L " + knob, "grab L", "wait 0.1", "release L", "wait 0.1");
        }

        /// <summary>Tips the shaker over the pan (its forward down) for half a second.</summary>
        static void Sprinkle(string shaker)
        {
            // The fixed point is above the pan. Turning 90 about x points the shaker's forward
            // down for half a second.
            Do("move R " + Steak + "Interactive/" + shaker, "grab R", "wait 0.1", "move R 3.4 1.3 5.5", "turn R 90 0 0", "wait 0.5",
               "turn R 0 0 0", "release R", "wait 0.1");
        }

        /// <summary>A hand's collider (no prop) touches the place: no fail, no exception.</summary>
        static void Touch(string where)
        {
            int fails = GameMgr.GetInstance().nResult_Failed;
            // Builds a 5 cm box named HandCollider with a body at the place's position. The fail
            // count read just before must be unchanged after a frame.
            Obj("HandCollider", null).Box(0.05f, 0.05f, 0.05f).Body(true).transform.position = Find(where).transform.position;
            Do("wait 0.1");
            Assert.Equal(fails, GameMgr.GetInstance().nResult_Failed);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>The lesson ends in its study result: the free study begins, with the counts.</summary>
        static void StudyResult(int successes, int fails = 0)
        {
            // Waits up to 20 for the study UI, then checks free study's mode and the guided
            // lesson's counts.
            Assert.True(Engine.RunUntil(() => Shown("KitchenPos/StudyUI"), 20));
            Assert.Equal(2, VRConfig.gamemode);
            Assert.Equal(successes, GameMgr.GetInstance().nResult_Success);
            Assert.Equal(fails, GameMgr.GetInstance().nResult_Failed);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>The free study ends in its result: no new fail, five stars, no exception.</summary>
        static void Result(int fails = 0)
        {
            Do("wait 0.1");
            Assert.Equal(fails, GameMgr.GetInstance().nResult_Failed);
            // Every free study here must end at five stars.
            Assert.Contains("animation=Star5", Commands.Describe(Find("Cook/GameResult/Star")));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SandwichFromDishToSauce()
        {
            Lesson(4);
            Step(1);
            Put(Sandwich + "Dish", Sandwich + "dish_trigger");
            // Stack order from the bottom: bread, cabbage, tomato, ham, bread. Layer i is put on
            // at step 3 + i, so steps 3 to 7.
            string[] layers = { "Bread/bread", "Cabbage/Cabbage_leaves", "Tomato/tomato_on_stroage", "Ham/Ham", "Bread/bread" };
            for (int i = 0; i < layers.Length; i++)
            {
                Step(3 + i);
                Put(Sandwich + "Props/" + layers[i], Set);
            }
            Step(8);
            // A further prop on the finished layers is a wrong one (a fail), not a fault.
            Put(Sandwich + "Props/Tomato/tomato_on_stroage", Set);
            Assert.Empty(Engine.Exceptions);
            // The ketchup is held upside down, 180 about z, for two seconds at a fixed point until
            // sauce appears on the set. The extra tomato above is the one fail.
            Do("move R " + Sandwich + "ketchup", "grab R", "wait 0.1", "move R 1.0 1.4 5.3", "turn R 0 0 180", "wait 2",
               "turn R 0 0 0", "release R");
            Assert.True(Shown(Set + "/sauce"));
            StudyResult(7, 1);

            // Free study: the dish on its place, the sandwich stacked on it, then the result.
            Put(Sandwich + "Dish", Sandwich + "dish_trigger");
            // In free study the same layers go onto Cook/Dish/Stack/Coll instead of the cloned
            // set.
            foreach (string layer in layers) Put(Sandwich + "Props/" + layer, "Cook/Dish/Stack/Coll");
            Result(1);
        }

        [Fact]
        public void RamenFromGasToServing()
        {
            Lesson(5);
            Step(3);
            Turn(Ramen + "Interactive/Gasrange/Gasrange_Switch");
            Step(4);
            Do("wait 3.5");
            // Step 4 is entered, and 3.5 more seconds pass before the noodles go into the pot. The
            // gauge appears four seconds after they go in.
            Put(Ramen + "Dynamic/noodle", Ramen + "Drop/Pot");
            Do("wait 4");
            Assert.True(Shown(Ramen + "Drop/Pot/Gauge"));
            Step(6);
            Turn(Ramen + "Interactive/Gasrange/Gasrange_Switch");
            Step(7);
            // Both hands stay holding: the bowl in the left and the ladle in the right. Step 8 is
            // three ladle passes from the pot to the bowl.
            Do("move L " + Ramen + "Dynamic/Bowl", "grab L", "wait 0.1", "move R " + Ramen + "Dynamic/Ladle", "grab R", "wait 0.1");
            Step(8);
            for (int i = 0; i < 3; i++) Do("move R " + Ramen + "Drop/Pot", "wait 0.1", "move R Bowl", "wait 0.1");
            Do("wait 6");
            // After the ladling the lesson is still in gamemode 0. It ends only once the bowl is
            // on the tray.
            Assert.Equal(0, VRConfig.gamemode);
            Do("release R", "move L " + Ramen + "Drop/Tray", "wait 0.1", "release L");
            Assert.True(Shown(Ramen + "Drop/Tray/Ramen"));
            StudyResult(4);
            // A bare hand on the tray after the lesson causes no fail and no exception.
            Touch(Ramen + "Drop/Tray");
        }

        [Fact]
        public void SteakFromDishToPlate()
        {
            Lesson(6);
            Step(1);
            // The step asks for the dish (its hint): the pepper is a wrong grab.
            Turn(Steak + "Interactive/Pepper");
            // At step 1 the dish is wanted, so the pepper grab counts one fail.
            Assert.Equal(1, GameMgr.GetInstance().nResult_Failed);
            Put(Steak + "Interactive/Dish", Steak + "DropObject/Dish");
            Step(4);
            Turn(Steak + "Interactive/Gasrange/Meat_Gasrange_Switch");
            Step(5);
            Put(Steak + "Interactive/Steak", Steak + "DropObject/Pan");
            Step(6);
            Sprinkle("Pepper");
            Step(7);
            Sprinkle("Salt");
            Step(8);
            Assert.True(Shown(Steak + "DropObject/Pan/Gauge"));
            Step(9);
            Turn(Steak + "Interactive/Gasrange/Meat_Gasrange_Switch");
            Step(10);
            Do("wait 6");
            Assert.Equal(0, VRConfig.gamemode);
            // The cooked steak is found by its plain name and carried onto the dish place.
            Put("Steak", Steak + "DropObject/Dish");
            StudyResult(6, 1);

            // Free study: the dish on its place (let go of there), the steak baked and seasoned onto it.
            Put(Steak + "Interactive/Dish", Steak + "DropObject/Dish");
            // In free study the dish released on its place leaves the right hand holding nothing.
            Assert.Null(Commands.HandOf("R").currentAttachedObject);
            Touch(Steak + "DropObject/Pan");
            Turn(Steak + "Interactive/Gasrange/Meat_Gasrange_Switch");
            Put(Steak + "Interactive/Steak", Steak + "DropObject/Pan");
            Sprinkle("Pepper");
            Sprinkle("Salt");
            // Twelve seconds of baking, then the gas is turned off before the steak goes onto the
            // dish.
            Do("wait 12");
            Turn(Steak + "Interactive/Gasrange/Meat_Gasrange_Switch");
            Put("Steak", Steak + "Interactive/Dish");
            Result(1);
        }

        [Fact]
        public void TheSandwichRefusesAWrongIngredient()
        {
            Lesson(4);
            Step(1);
            Put(Sandwich + "Dish", Sandwich + "dish_trigger");
            Step(3);
            Put(Sandwich + "Props/Ham/Ham", Set);
            Assert.Equal(1, GameMgr.GetInstance().nResult_Failed);
            // Ham at step 3, where bread is expected, is a fail. make_sandwich's step stays 0 and
            // no Ham layer shows.
            Assert.Equal(0, Find(Set).GetComponent<make_sandwich>().GetStep());
            Assert.False(Shown(Set + "/Ham"));
            Put(Sandwich + "Props/Bread/bread", Set);
            // Bread afterwards advances the stack to 1 without another fail.
            Assert.Equal(1, Find(Set).GetComponent<make_sandwich>().GetStep());
            Assert.Equal(1, GameMgr.GetInstance().nResult_Failed);
        }

        [Fact]
        public void NoodlesBeforeTheGasGoBack()
        {
            Lesson(5);
            Step(3);
            Vector3 home = Find(Ramen + "Dynamic/noodle").transform.position;
            Put(Ramen + "Dynamic/noodle", Ramen + "Drop/Pot");
            Do("wait 1.5");
            // Noodles put in before the gas is lit return home within 1.5 seconds. The step stays
            // at 3 and one fail is counted.
            Assert.Equal(home, Find("noodle").transform.position);
            Assert.Equal(3, GameMgr.GetInstance().nCurStepNo);
            Assert.Equal(1, GameMgr.GetInstance().nResult_Failed);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AWrongDishOnTheDishPlaceIsNoSuccess()
        {
            Lesson(5);
            Step(3);
            GameObject place = Obj("dish", null, 0, 3, 0).Box(0.2f, 0.1f, 0.2f, true);
            // Set fills objDish by name with three dish models. The place gets its own transform
            // and an Effect child.
            Cook cook = place.AddComponent<Cook>().Set("objDish", new[] { Obj("dish_01", place), Obj("dish_02", place), Obj("dish_03", place) });
            cook.dish_transform = place.transform;
            cook.effect = Obj("Effect", place);
            Do("wait 0.1");
            // A cup-sized box with a body appears at the same spot. It does not make isDish true,
            // adds no success and leaves the step at 3.
            Obj("cup", null, 0, 3, 0).Box(0.05f, 0.05f, 0.05f).Body(true);
            Do("wait 0.1");
            Assert.False(cook.isDish);
            Assert.Equal(0, GameMgr.GetInstance().nResult_Success);
            Assert.Equal(3, GameMgr.GetInstance().nCurStepNo);
        }

        [Fact]
        public void TheRamenGoesOnlyIntoALadleThatFills()
        {
            Start();
            GameObject go = Obj("Ramen", null);
            GameObject full = Obj("Full", go);
            // The ramen gets one set object named noodle and three content levels. The ladle's
            // Contents child starts inactive.
            RamenSet ramen = go.AddComponent<RamenSet>().Set("objSet", new[] { Obj("noodle", go) }).Set("objContents", new[] { Obj("Low", go), Obj("Middle", go), full });
            RamenLadleEvent ladle = Obj("Ladle", null).AddComponent<RamenLadleEvent>().Set("objContents", Obj("Contents", null).Inactive());
            // AddProp accepts "noodle", but moving the ramen into this ladle reports false and the
            // Full level stays shown.
            Assert.True(ramen.AddProp("noodle"));
            Assert.False(ramen.MoveRamen(ladle.gameObject));
            Assert.True(full.activeSelf);
        }

        [Fact]
        public void CabbageLeavesGoBackToWhereTheyStarted()
        {
            Start();
            // The leaves start at 1 1 1. A frame passes before they are moved to 0 3 0, and
            // ImmediatelyReposit puts them straight back.
            GameObject go = Obj("Cabbage_leaves", null, 1, 1, 1).Grabbable();
            CabbageLeaves cabbage = go.AddComponent<CabbageLeaves>();
            Do("wait 0.1");
            go.transform.position = new Vector3(0, 3, 0);
            cabbage.ImmediatelyReposit();
            Assert.Equal(new Vector3(1, 1, 1), go.transform.position);
        }

        [Fact]
        public void ARearmedKnobClosesAtItsMinimumAngleOnly()
        {
            Start();
            GameObject go = Obj("Knob", null).Box(0.05f, 0.05f, 0.05f);
            Obj("Effect", go);
            CircularDrive drive = go.AddComponent<CircularDrive>();
            RotateEvent knob = go.AddComponent<RotateEvent>();
            Do("wait 0.1");
            // Rearming with SetDrag and reaching the maximum angle twice leaves the collider
            // enabled. Only the minimum angle disables it.
            knob.SetDrag(true);
            drive.onMaxAngle.Invoke();
            knob.SetDrag(true);
            drive.onMaxAngle.Invoke();
            Assert.True(go.GetComponent<Collider>().enabled);
            drive.onMinAngle.Invoke();
            Assert.False(go.GetComponent<Collider>().enabled);
        }
    }
}
