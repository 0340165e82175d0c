// The fruit preparation lessons' part of the kitchen: Pre_Tomato (theme 0) and Pre_Pineapple
// (theme 1), on the counter's left.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void BuildPrep(GameObject cook)
        {
            GameObject prep = Obj("Pre_Tomato", cook, -0.8f, 1, 5.5f);
            TomatoManager manager = prep.AddComponent<TomatoManager>();
            GameObject tomato = Obj("tomato_on_shelf", prep, -0.3f, 0.2f, 0.3f).Tagged("fruit").Grabbable();
            Obj("Effect", tomato).Inactive();
            tomato.AddComponent<TouchEvent>();
            GameObject knife = Obj("knife", prep, 0.3f, 0, 0).Grabbable();
            Obj("Effect", knife).Inactive();
            manager.knife = knife.AddComponent<TouchEvent>();
            manager.objTEvent = new ThrowObject[] { null, tomato.GetComponent<ThrowObject>(), manager.knife };
            Obj("Shelf_Effect", prep, -0.3f, 0.3f, 0.3f).Inactive();
        }
    }
}
