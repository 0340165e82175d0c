// The kitchen prefab "Thema/Cook" that GameMgr instantiates for every lesson and game, and the
// prefabs its scripts instantiate ("Thema/..."). Each lesson's part is built in a file beside this
// one (Kitchen.Prep.cs, ...). The kitchen stands around z = 5, the cook (Woman_Set) behind the
// counter; every lesson binds the sandwich props' tomato and pineapple (GameMgr.Init_Food_ingredients).
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        public static void Register()
        {
            RegisterPrep();
            RegisterJuice();
            RegisterSandwich();
            RegisterRamen();
            RegisterSteak();
            Prefab("Thema/Cook", BuildCook);
        }

        static GameObject BuildCook()
        {
            GameObject cook = Obj("Cook", null);
            GameObject woman = Obj("Woman_Set", cook, 0, 0, 6.5f);
            woman.AddComponent<Woman>().Set("anim", woman.AddComponent<Animator>());
            GameObject props = Obj("Props", Obj("Cook_Sandwich", cook, 0.8f, 1, 5.5f));
            Obj("Tomato", props);
            Obj("Pineapple", props, 0.3f);
            BuildPrep(cook);
            BuildJuice(cook);
            BuildSandwich(cook);
            BuildRamen(cook);
            BuildSteak(cook);
            return cook;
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
