// The fruit preparation lessons' part of the kitchen: Pre_Tomato (theme 0) and Pre_Pineapple
// (theme 1), on the counter's left. Each has its shelf fruit, its store (fruit_store) and, over
// the store, the Shelf_Effect its cut pieces point at (found by path, so shown until a piece is
// stored); they share the knife and the cutting board (board_trigger knows both fruits, and the
// managers find it by name), kept under Pre_Tomato.
using UnityEngine;
using Valve.VR.InteractionSystem;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void RegisterPrep()
        {
            GameObject cutEffect = Engine.BuildAsset(() => Obj("knife_effect", null));
            Prefab("Thema/tomato_on_shelf", () => Fruit<TouchEvent>("tomato_on_shelf", null, 0, 0, 0));
            // Unity names a prefab after its file, so the shelf pineapple made from it has a capital P.
            Prefab("Thema/Pineapple_on_shelf", () => Fruit<TouchEvent>("Pineapple_on_shelf", null, 0, 0, 0));
            Prefab("Thema/tomato_on_board", () => BoardFruit<Tomato, cutted_tomato>("tomato_on_board", "tomato_cut", 3, cutEffect));
            Prefab("Thema/pineapple_on_board", () => BoardFruit<Pineapple, cutted_pineapples>("pineapple_on_board", "pineapple_cut", 6, cutEffect));
        }

        static partial void BuildPrep(GameObject cook)
        {
            GameObject tomato = Obj("Pre_Tomato", cook, -1.0f, 1, 5.5f);
            ThrowObject cutter = Tool<TouchEvent>("knife", tomato, 0.5f, 0, 0);
            GameObject board = Obj("board_trigger", tomato, 0, 0, -0.3f).Box(0.3f, 0.1f, 0.3f, true);
            Transform onBoard = Obj("board_spawn", board, 0, 0.05f, 0).transform;
            board.AddComponent<board_trigger>().Set("board_spawn_trans_t", onBoard).Set("board_spawn_trans_p", onBoard)
                .Set("shelf_spawn_trans_t", Prep<TomatoManager>(tomato, "tomato_on_shelf", cutter))
                .Set("shelf_spawn_trans_p", Prep<PineappleManager>(Obj("Pre_Pineapple", cook, -2.2f, 1, 5.5f), "pineapple_on_shelf", cutter));
        }

        /// <summary>A lesson's manager with its shelf fruit and store; returns where a new shelf fruit goes.</summary>
        static Transform Prep<T>(GameObject prep, string fruit, ThrowObject knife) where T : ThemaMgr
        {
            T manager = prep.AddComponent<T>().Set("knife", knife);
            manager.objTEvent = new ThrowObject[] { null, Fruit<TouchEvent>(fruit, prep, -0.3f, 0.2f, 0.4f).GetComponent<ThrowObject>(), knife };
            GameObject store = Obj("store", prep, 0.3f, 0, 0.4f).Box(0.3f, 0.2f, 0.2f, true);
            Obj("Shelf_Effect", prep, 0.3f, 0.1f, 0.4f);
            Transform[] places = new Transform[3];
            for (int i = 0; i < places.Length; i++) places[i] = Obj("spawn" + i, store, 0.1f * i - 0.1f).transform;
            store.AddComponent<fruit_store>().Set("manager", manager).Set("spawn_trans", places);
            return Obj("shelf_spawn", prep, -0.3f, 0.2f, 0.4f).transform;
        }

        /// <summary>A fruit or piece the hand takes (tag "fruit"), with its hint.</summary>
        static GameObject Fruit<T>(string name, GameObject parent, float x, float y, float z) where T : ThrowObject
        {
            GameObject go = Obj(name, parent, x, y, z).Tagged("fruit").Grabbable();
            Obj("Effect", go).Inactive();
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// The fruit on the board the knife cuts (its box a trigger), with its pieces in a row: kinematic
        /// and out of the hand's reach until a cut frees them (a tomato's unseen until its first cut).
        /// </summary>
        static GameObject BoardFruit<TFruit, TPiece>(string name, string piece, int count, GameObject cutEffect) where TFruit : ThrowObject where TPiece : ThrowObject
        {
            GameObject go = Obj(name, null).Box(0.15f, 0.1f, 0.15f, true).Body(true);
            go.AddComponent<MeshRenderer>();
            GameObject[] pieces = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                pieces[i] = Fruit<TPiece>(piece + i, go, 0.1f * i - 0.05f * (count - 1), 0.05f, 0);
                pieces[i].GetComponent<Rigidbody>().isKinematic = true;
                pieces[i].GetComponent<Interactable>().enabled = false;
                pieces[i].AddComponent<MeshRenderer>().enabled = typeof(TFruit) != typeof(Tomato);
            }
            go.AddComponent<TFruit>().Set("objChild", pieces).Set("knife_effect", cutEffect).Set("effect_pos", go.transform);
            return go;
        }
    }
}
