// The ramen lesson's part of the kitchen (theme 5): the gas knob (Interactive/Gasrange), the pot
// and the serving tray (Drop), and what the hands take (Dynamic): the noodles, the ladle, the bowl,
// the soup spoon, which goes back to its place when put on its rest (SpoonReposit).
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void BuildRamen(GameObject cook)
        {
            GameObject ramen = Obj("Cook_Ramen", cook, 2.2f, 1, 5.5f);
            GameObject drop = Obj("Drop", ramen);
            GameObject dynamic = Obj("Dynamic", ramen);

            GameObject pot = Obj("Pot", drop).Box(0.25f, 0.2f, 0.25f, true);
            Obj("Effect", pot).Inactive();
            RamenSet noodles = Obj("Ramen", pot).AddComponent<RamenSet>();
            noodles.Set("objContents", Children(noodles.gameObject, "Low", "Middle", "Full"));
            GameObject water = Obj("Water", pot);
            water.transform.localScale = new Vector3(1, 0, 1);
            BubbleEvent bubble = Obj("Bubble", pot).Inactive().AddComponent<BubbleEvent>();
            bubble.Set("objEffect", Children(bubble.gameObject, "Steam", "Bubble"));
            GameObject gauge = Obj("Gauge", pot, 0, 0.4f, 0).Inactive();

            NoodleEvent noodle = Takeable<NoodleEvent>("noodle", dynamic, -0.4f, 0, 0);
            noodle.tag = "Prop";
            RamenLadleEvent ladle = Tool<RamenLadleEvent>("Ladle", dynamic, 0.4f, 0, -0.3f);
            ladle.Set("objContents", Obj("Contents", ladle.gameObject).Inactive());
            pot.AddComponent<DropPotEvent>().Set("objRamen", noodles).Set("objWater", water).Set("bubEffect", bubble)
                .Set("img", gauge.AddComponent<UnityEngine.UI.Image>()).Set("MAX_TIME", 5)
                .Set("objNoodle", noodle.gameObject).Set("objLadle", ladle.gameObject);

            BowlEvent bowl = Bowl(dynamic, 0.4f, 0, 0.3f);
            SpoonEvent spoon = Tool<SpoonEvent>("Ramen_Spoon", dynamic, -0.4f, 0, -0.4f);
            spoon.Set("objSoup", Obj("Soup", spoon.gameObject).Inactive()).Set("objParticle", Obj("Particle", spoon.gameObject).Inactive())
                .Set("pot", pot.GetComponent<DropPotEvent>()).Set("objRamen", noodles).Set("objWater", water);
            Obj("SpoonRest", ramen, -0.8f, 0, -0.4f).Box(0.15f, 0.1f, 0.15f, true).AddComponent<SpoonReposit>();

            GameObject tray = Obj("Tray", drop, 0, 0, 0.6f).Box(0.25f, 0.1f, 0.25f, true);
            Obj("Effect", tray).Inactive();
            GameObject served = Obj("Ramen", tray).Inactive();
            tray.AddComponent<DropBowlEvent>().Set("objRamen", served);

            GasEvent knob = Knob("Gasrange_Switch", Obj("Gasrange", Obj("Interactive", ramen), 0, 0, -0.4f), served);
            knob.Set("objBubbleEffect", bubble);
            ramen.AddComponent<CookRamen>().Set("objPot", pot.GetComponent<DropPotEvent>()).Set("objBowl", bowl.gameObject).Set("transTray", tray.transform)
                .objTEvent = new ThrowObject[] { null, knob, noodle, ladle, null, knob, ladle, bowl };
        }

        /// <summary>The bowl (tag FoodProp for the serving tray), its three ladlefuls hidden; a new one
        /// comes to its place.</summary>
        static BowlEvent Bowl(GameObject parent, float x, float y, float z)
        {
            BowlEvent bowl = Takeable<BowlEvent>("Bowl", parent, x, y, z);
            bowl.tag = "FoodProp";
            bowl.GetComponent<Collider>().isTrigger = true;
            Obj("ParticleEffect", bowl.gameObject).Inactive();
            bowl.Set("objComplete", Obj("Complete", bowl.gameObject).Inactive()).Set("objComplete_Free", Children(bowl.gameObject, "Scoop1", "Scoop2", "Scoop3"))
                .Set("textMsg", Obj("Text", Obj("UI", bowl.gameObject)).Tmp());
            if (parent != null) Supply(bowl.gameObject, Respawn_Cook.Pot, p => Bowl(p, 0, 0, 0).gameObject);
            return bowl;
        }

        /// <summary>A gas knob, turned in place (a lesson arms it at its step); its hint and flame
        /// hidden.</summary>
        static GasEvent Knob(string name, GameObject parent, GameObject complete)
        {
            GameObject go = Obj(name, parent).Grabbable(0.06f);
            go.GetComponent<Valve.VR.InteractionSystem.Throwable>().attachmentFlags = 0;
            return go.AddComponent<GasEvent>().Set("objEffect2", Obj("Hint", go).Inactive())
                .Set("objFireEffect", Obj("Fire", go).Inactive()).Set("objComplete", complete);
        }

        /// <summary>Hidden child objects with these names.</summary>
        static GameObject[] Children(GameObject parent, params string[] names)
        {
            GameObject[] children = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++) children[i] = Obj(names[i], parent).Inactive();
            return children;
        }
    }
}
