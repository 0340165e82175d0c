// The kitchen prefab "Thema/Cook" that GameMgr instantiates for every lesson and game, and the
// prefabs its scripts instantiate ("Thema/..."). Each lesson's part is built in a file beside this
// one (Kitchen.Prep.cs, ...); the lesson's result board is here. The kitchen stands around z = 5.5,
// the cook (Woman_Set) behind the counter: the fruit lessons at x < 0, the sandwich, ramen and
// steak at x > 0. The stored fruit pieces (Cook_Sandwich/Props/Tomato and Pineapple,
// "..._on_stroage") serve the juice and the sandwich; every lesson binds them
// (GameMgr.Init_Food_ingredients). In the serving game a new dish, glass or bowl comes to its place
// when the one there is taken (Supply, RespawnCheck). The tools (the knife, the blender cup, the
// ladle, the soup spoon, the ketchup, the shakers) are tagged "ToolProp", so the respawn zone
// under the floor sends them back to their places (Tool); the steak and the noodles are "Prop"s,
// which it sends back in a lesson.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        /// <summary>Physics layers of the project's settings: a dish's stack trigger does not meet
        /// the steak's plate, which takes the dish itself.</summary>
        const int StackLayer = 13, PlaceLayer = 14;

        public static void Register()
        {
            Physics.IgnoreLayerCollision(StackLayer, PlaceLayer);
            RegisterPrep();
            RegisterJuice();
            RegisterSandwich();
            RegisterRamen();
            RegisterSteak();
            Prefab("Thema/tomato_on_stroage", () => StoredFruit("tomato_on_stroage", null, 0, 0, 0, Cook_Sandwich.Tomato));
            Prefab("Thema/pineapple_on_stroage", () => StoredFruit("pineapple_on_stroage", null, 0, 0, 0, Cook_Sandwich.Idle));
            Prefab("Thema/Cook", BuildCook);
        }

        static GameObject BuildCook()
        {
            GameObject cook = Obj("Cook", null);
            GameObject woman = Obj("Woman_Set", cook, 0, 0, 6.5f);
            woman.AddComponent<Woman>().Set("anim", woman.AddComponent<Animator>());
            GameObject props = Obj("Props", Obj("Cook_Sandwich", cook, 0.8f, 1, 5.5f), 0, 0, 0.5f);
            GameObject tomatoes = Obj("Tomato", props);
            GameObject pineapples = Obj("Pineapple", props, 0, 0, 0.3f);
            for (int i = 0; i < 3; i++)
            {
                StoredFruit("tomato_on_stroage", tomatoes, 0.3f * i, 0, 0, Cook_Sandwich.Tomato);
                StoredFruit("pineapple_on_stroage", pineapples, 0.3f * i, 0, 0, Cook_Sandwich.Idle);
            }
            // The lesson result (GameMgr finds it each round): the stars shown with their clip.
            GameObject result = Obj("GameResult", cook, 0, 2, 5.5f);
            AnimationClip[] stars = new AnimationClip[5];
            for (int i = 0; i < 5; i++) stars[i] = new AnimationClip { name = "Star" + (i + 1) };
            GameObject star = Obj("Star", result).Inactive();
            result.AddComponent<GameResult>().Set("objEffect", Obj("Effect", result).Inactive()).Set("objStar", star)
                .Set("arrAniClip", stars).Set("anim", star.AddComponent<Animation>());
            BuildPrep(cook);
            BuildJuice(cook);
            BuildSandwich(cook);
            BuildRamen(cook);
            BuildSteak(cook);
            return cook;
        }

        /// <summary>A stored fruit piece: a stroage_props (tag "Prop") the hand takes, with its hint.</summary>
        static GameObject StoredFruit(string name, GameObject parent, float x, float y, float z, Cook_Sandwich prop)
        {
            GameObject go = Obj(name, parent, x, y, z).Tagged("Prop").Grabbable();
            Obj("Effect", go).Inactive();
            go.AddComponent<stroage_props>().prop = prop;
            return go;
        }

        /// <summary>The item's place (RespawnCheck, serving game only): when the item leaves it, a
        /// new one built like it comes there, after 1 s for a dish (listed by DishManager), else 2 s.
        /// Its box is flat and low, so what is poured or sprinkled still lands on the item.</summary>
        static void Supply(GameObject item, Respawn_Cook type, System.Func<GameObject, GameObject> build)
        {
            Transform home = item.transform;
            GameObject place = Obj("Supply", home.parent.gameObject, home.localPosition.x, home.localPosition.y, home.localPosition.z).Box(0.2f, 0.04f, 0.2f, true);
            place.GetComponent<BoxCollider>().center = new Vector3(0, -0.03f, 0);
            place.AddComponent<RespawnCheck>().Set("prop_type", type).Set("instanceObj", item).Set("pfbModel", Engine.BuildAsset(() => build(null)))
                .Set("transPos", place.transform).Set("parentPos", home.parent);
        }

        static partial void RegisterPrep();
        static partial void BuildPrep(GameObject cook);
        static partial void RegisterJuice();
        static partial void BuildJuice(GameObject cook);
        static partial void RegisterSandwich();
        static partial void BuildSandwich(GameObject cook);
        static partial void RegisterRamen();
        static partial void BuildRamen(GameObject cook);
        static partial void RegisterSteak();
        static partial void BuildSteak(GameObject cook);
    }
}
