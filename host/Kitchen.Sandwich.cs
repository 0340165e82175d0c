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
            Dish_Free dish = FreeDish(sandwich, -0.4f, 0, -0.2f);
            GameObject place = Obj("dish_trigger", sandwich, 0.2f, 0, -0.2f).Box(0.2f, 0.1f, 0.2f, true);
            Obj("Effect", place).Inactive();
            place.AddComponent<dish_trigger>().Set("dish_trans", place.transform);
            GameObject bread = Obj("Bread", props, -0.4f, 0, -0.3f);
            StoredFruit("bread", bread, 0, 0, 0, Cook_Sandwich.Bread);
            StoredFruit("bread", bread, 0.25f, 0, 0, Cook_Sandwich.Bread);
            ThrowObject cabbage = StoredFruit("Cabbage_leaves", Obj("Cabbage", props, -0.4f, 0, 0.1f), 0, 0, 0, Cook_Sandwich.Cabbage).GetComponent<ThrowObject>();
            ThrowObject ham = StoredFruit("Ham", Obj("Ham", props, 1.0f, 0, 0), 0, 0, 0, Cook_Sandwich.Ham).GetComponent<ThrowObject>();
            ketchup bottle = Tool<ketchup>("ketchup", sandwich, 0.6f, 0, 0);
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

        /// <summary>
        /// A dish (Dish_Free, tag FoodProp) for the serving game and the free study: its trigger
        /// (Stack/Coll, Dish_Free_Coll) takes a steak or the sandwich's layers and grows with the
        /// stack (Sandwich_Free shows the layers from its hidden models, each the stored prop it stands
        /// for, which the dish's judging reads); a new one comes to its place.
        /// </summary>
        static Dish_Free FreeDish(GameObject parent, float x, float y, float z)
        {
            Dish_Free dish = Takeable<Dish_Free>("Dish", parent, x, y, z);
            dish.tag = "FoodProp";
            dish.Set("objDishEffect", Obj("DishEffect", dish.gameObject).Inactive()).transMaterial = Obj("Layers", dish.gameObject).transform;
            GameObject coll = Obj("Coll", Obj("Stack", dish.gameObject), 0, 0.03f, 0).Box(0.2f, 0.06f, 0.2f, true).Layer(StackLayer);
            GameObject[] layers = Children(coll, "bread", "Cabbage", "Ham", "tomato");
            Cook_Sandwich[] kinds = { Cook_Sandwich.Bread, Cook_Sandwich.Cabbage, Cook_Sandwich.Ham, Cook_Sandwich.Tomato };
            for (int i = 0; i < layers.Length; i++) layers[i].AddComponent<stroage_props>().prop = kinds[i];
            coll.AddComponent<Sandwich_Free>().Set("objMaterial", layers);
            coll.AddComponent<Dish_Free_Coll>().Set("parent", dish).Set("objParticleEffect", Obj("ParticleEffect", coll).Inactive());
            if (parent != null) Supply(dish.gameObject, Respawn_Cook.Dish, p => FreeDish(p, 0, 0, 0).gameObject);
            return dish;
        }

        /// <summary>Something the hand takes for a lesson step: its script, and the hint effect it shows.</summary>
        static T Takeable<T>(string name, GameObject parent, float x, float y, float z) where T : ThrowObject
        {
            GameObject go = Obj(name, parent, x, y, z).Grabbable();
            Obj("Effect", go).Inactive();
            return go.AddComponent<T>();
        }

        /// <summary>A tool the hand takes (tag "ToolProp": let go of below the floor, RespawnZone sends it
        /// back to its place).</summary>
        static T Tool<T>(string name, GameObject parent, float x, float y, float z) where T : ThrowObject
        {
            T tool = Takeable<T>(name, parent, x, y, z);
            tool.tag = ToolTag;
            return tool;
        }

        const string ToolTag = "ToolProp";
    }
}
