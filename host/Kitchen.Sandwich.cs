// The sandwich lesson's part of the kitchen (theme 4), on the counter's right beside the stored
// fruit: the dish and its place (dish_trigger), bread, cabbage and ham among the Props, the ketchup
// whose Obi emitter pours onto the sandwich; and the prefabs the lesson instantiates: the dish with
// its sandwich_set that dish_trigger puts in place, and the bread SandwichManager.Respawn puts back.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void RegisterSandwich()
        {
            Prefab("Thema/bread", () => StoredFruit("bread", null, 0, 0, 0, Cook_Sandwich.Bread));
            Prefab("Thema/completed_dish", BuildCompletedDish);
        }

        static partial void BuildSandwich(GameObject cook)
        {
            GameObject sandwich = cook.transform.Find("Cook_Sandwich").gameObject;
            GameObject props = sandwich.transform.Find("Props").gameObject;
            ThrowObject dish = Takeable<ThrowObject>("Dish", sandwich, -0.4f, 0, -0.2f);
            GameObject place = Obj("dish_trigger", sandwich, 0.2f, 0, -0.2f).Box(0.2f, 0.1f, 0.2f, true);
            Obj("Effect", place).Inactive();
            place.AddComponent<dish_trigger>().Set("dish_trans", place.transform);
            StoredFruit("bread", Obj("Bread", props, -0.4f, 0, -0.3f), 0, 0, 0, Cook_Sandwich.Bread);
            ThrowObject cabbage = Takeable<CabbageLeaves>("Cabbage_leaves", Obj("Cabbage", props, -0.4f, 0, 0.1f), 0, 0, 0);
            ThrowObject ham = Takeable<ThrowObject>("Ham", Obj("Ham", props, 1.0f, 0, 0), 0, 0, 0);
            cabbage.tag = ham.tag = "Prop";
            ketchup bottle = Takeable<ketchup>("ketchup", sandwich, 0.6f, 0, 0);
            GameObject emitter = Obj("ketchup_emitter", bottle.gameObject).Inactive();
            emitter.AddComponent<Obi.ObiEmitter>();
            emitter.AddComponent<sauce_collision>();
            sandwich.AddComponent<SandwichManager>().objTEvent = new ThrowObject[] { null, dish, null, cabbage, null, ham };
            sandwich.AddComponent<EffectOn_Many>().Set("objects", props.transform.Find("Tomato").GetComponentsInChildren<ThrowObject>());
        }

        /// <summary>The dish dish_trigger puts in place: the layers of the sandwich, hidden until added.</summary>
        static GameObject BuildCompletedDish()
        {
            GameObject dish = Obj("completed_dish", null);
            GameObject set = Obj("sandwich_set", dish, 0, 0.05f, 0).Box(0.2f, 0.1f, 0.2f, true);
            set.AddComponent<Obi.ObiCollider>();
            string[] layers = { "bread", "Cabbage", "tomato", "Ham", "bread", "sauce" };
            GameObject[] shown = new GameObject[layers.Length];
            for (int i = 0; i < layers.Length; i++) shown[i] = Obj(layers[i], set, 0, 0.01f * i, 0);
            set.AddComponent<make_sandwich>().Set("objProp", shown).Set("objParticleEffect", Obj("ParticleEffect", set).Inactive())
                .Set("dish", dish.AddComponent<dish_throw>());
            return dish;
        }

        /// <summary>Something the hand takes for a lesson step: its script, and the hint effect it shows.</summary>
        static T Takeable<T>(string name, GameObject parent, float x, float y, float z) where T : ThrowObject
        {
            GameObject go = Obj(name, parent, x, y, z).Grabbable();
            Obj("Effect", go).Inactive();
            return go.AddComponent<T>();
        }
    }
}
