// The juice lessons' part of the kitchen, at the counter's far left: Cook_Tomato_Juice (theme 2)
// and Cook_Pineapple_Juice (theme 3) hold the step hints (the glass, the stored fruit of
// Cook_Sandwich/Props, the dial, the blender cup); Cook_Juice holds the glass, the tray spot
// (glass_trigger) and the blender. The blender's and the tray's Effect are found by path, so they
// are shown until a step hides them. The filled cup pours when a hand tips it so that its ray
// meets floor_base (layer 9): the cup's "Juice" particles reach the glass straight below. In the
// serving game the glass (glass_cup, tag FoodProp, as the tray and the respawn zone know it) takes
// the juice's colour, the blender makes its juice with the emitter prefab, and the cup let go of
// beside the blender (blender_reposit) goes back onto it.
using UnityEngine;
using Valve.VR.InteractionSystem;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void RegisterJuice()
        {
            Prefab("Thema/juice_emitter", () =>
            {
                GameObject go = Obj("juice_emitter", null);
                go.AddComponent<Obi.ObiSolver>();
                go.AddComponent<Obi.ObiEmitter>();
                go.AddComponent<Obi.ObiParticleRenderer>();
                go.AddComponent<obi_collision>();
                return go;
            });
        }

        static partial void BuildJuice(GameObject cook)
        {
            GameObject juice = Obj("Cook_Juice", cook, -3.2f, 1, 5.5f);
            Obj("floor_base", juice, 0, -1, 0).Box(1.6f, 0.02f, 1.4f).Layer(9);
            Transform onTray = Obj("glass_trans", juice, 0.4f, 0.05f, 0.3f).transform;
            GameObject tray = Obj("glass_trigger", juice, 0.4f, 0, 0.3f).Box(0.2f, 0.06f, 0.2f, true);
            tray.AddComponent<glass_trigger>().glass_trans = onTray;
            GlassCup glassCup = Glass(juice, 0.4f, 0.05f, -0.3f).Set("objNextEffect", Obj("Effect", tray));

            // The blender: the dial stays locked until the third fruit is in (blender_trigger_new).
            GameObject blender = Obj("blender", juice, -0.3f, 0, 0);
            Obj("Effect", blender);
            Obj("Effect_dial", blender, 0, -0.1f, -0.2f).Inactive();
            GameObject dialObj = Obj("blender_dial", blender, 0, -0.1f, -0.2f).Grabbable();
            dialObj.GetComponent<Rigidbody>().isKinematic = true;
            dialObj.GetComponent<Interactable>().enabled = false;
            dialObj.GetComponent<Collider>().enabled = false;
            blender_switch dial = dialObj.AddComponent<blender_switch>();
            dial.objDialArrowEffect = Obj("Arrow", dialObj).Inactive();
            blender_blade blade = Obj("blender_blade", blender, 0, 0.1f, 0).AddComponent<blender_blade>();
            blade.rotate_speed = 360;
            blade.tomato_juice = Obj("tomato_juice", blade.gameObject).Inactive();
            blade.pineapple_juice = Obj("pineapple_juice", blade.gameObject).Inactive();
            blade.cover = Obj("blender_cover", blender, 0, 0.35f, 0).Inactive();
            blade.juice_trans = Obj("juice_trans", blender, 0, 0.45f, 0).transform;
            GameObject box = Obj("blender_trigger", blender, 0, 0.2f, 0).Box(0.16f, 0.16f, 0.16f, true);
            blender_trigger_new trigger = box.AddComponent<blender_trigger_new>();
            trigger.dial = dial;
            trigger.count_text = Obj("count", blender, 0.15f, 0.3f, 0).Tmp("0/3");

            // The cup on the blender: its water, the pour (tag "Prop"), the ray that starts it.
            GameObject cupObj = Obj("blender_cup", juice, -0.3f, 0.2f, 0).Tagged(ToolTag).Grabbable();
            blender_cup cup = cupObj.AddComponent<blender_cup>();
            GameObject pour = Obj("Juice", cupObj, 0, 0, 0.12f).Tagged("Prop").Inactive();
            pour.AddComponent<ParticleSystem>();
            cup.objWater = Obj("water", cupObj).Inactive();
            cup.objWater.AddComponent<MeshRenderer>();
            cup.trigger = trigger;
            cup.Set("objParticle", pour).Set("meshcoll", cupObj.AddComponent<MeshCollider>());
            Obj("blender_ray", cupObj).AddComponent<RayCast_Cup>().Set("objParticle", pour).Set("cup", cup);
            trigger.Set("cup", cup).Set("in_tomatos", Hidden("in_tomato", box)).Set("in_pineapples", Hidden("in_pineapple", box));
            dial.Set("blade", blade).Set("cup", cup);
            blade.cup = cup;
            blade.dial = dial;
            blade.trigger = trigger;
            Obj("blender_reposit", juice, -0.3f, 0, 0.35f).Box(0.25f, 0.1f, 0.15f, true).AddComponent<blender_reposit>();
            juice.AddComponent<JuiceManager>().Set("objGlassCup", glassCup.gameObject).Set("objBlender", cupObj);

            JuiceLesson<TomatoJuiceManager>(cook, "Cook_Tomato_Juice", "Tomato", glassCup, dial, cup);
            JuiceLesson<PineappleJuiceManager>(cook, "Cook_Pineapple_Juice", "Pineapple", glassCup, dial, cup);
        }

        /// <summary>The glass, its juices hidden; a new one comes to its place.</summary>
        static GlassCup Glass(GameObject parent, float x, float y, float z)
        {
            GameObject glass = Obj("glass_cup", parent, x, y, z).Tagged("FoodProp").Grabbable();
            Obj("Effect", glass).Inactive();
            Obj("ParticleEffect", glass).Inactive();
            GlassCup glassCup = glass.AddComponent<GlassCup>()
                .Set("meshRender", glass.AddComponent<MeshRenderer>()).Set("matColor", new[] { Mat("Tomato"), Mat("Pineapple"), Mat("Mixed") });
            glassCup.t_juice = Obj("t_juice", glass).Inactive();
            glassCup.p_juice = Obj("p_juice", glass).Inactive();
            glassCup.objFillJuice = Obj("fill_juice", glass).Inactive();
            if (parent != null) Supply(glass, Respawn_Cook.Pot, p => Glass(p, 0, 0, 0).gameObject);
            return glassCup;
        }

        /// <summary>A juice lesson's hints: by step (objTEvent), and on all its stored fruit (EffectOn_Many).</summary>
        static void JuiceLesson<T>(GameObject cook, string name, string fruit, ThrowObject glass, ThrowObject dial, ThrowObject cup) where T : ThemaMgr
        {
            GameObject go = Obj(name, cook, -3.2f, 1.6f, 5.5f);
            go.AddComponent<T>().objTEvent = new ThrowObject[] { null, glass, null, dial, cup };
            go.AddComponent<EffectOn_Many>().Set("objects", cook.transform.Find("Cook_Sandwich/Props/" + fruit).GetComponentsInChildren<ThrowObject>());
        }

        /// <summary>The fruit shown in the blender, one per fruit put in: hidden, without colliders.</summary>
        static GameObject[] Hidden(string name, GameObject parent)
        {
            GameObject[] row = Row(name, parent, 3);
            foreach (GameObject go in row) go.SetActive(false);
            return row;
        }
    }
}
