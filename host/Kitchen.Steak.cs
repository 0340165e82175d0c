// The steak lesson's part of the kitchen (theme 6), at the counter's right end: what the hands take
// (Interactive: the dish, the steak, the pepper and salt shakers, the gas knob), where things go
// (DropObject: the pan and the plate), and the floor the shakers must point at to sprinkle.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Kitchen
    {
        static partial void BuildSteak(GameObject cook)
        {
            GameObject steak = Obj("Cook_Steak", cook, 3.4f, 1, 5.5f);
            GameObject interactive = Obj("Interactive", steak);
            GameObject drop = Obj("DropObject", steak);
            Obj("floor_base", steak, 0, -1, 0).Box(1.5f, 0.02f, 1.5f).Layer(9);

            ThrowObject dish = FreeDish(interactive, 0.5f, 0, 0.5f);
            Steak_Free meat = Takeable<Steak_Free>("Steak", interactive, 0, 0, 0.5f);
            meat.tag = "Prop";
            Children(meat.gameObject, "objPepper", "objSalt", "objSauce", "ParticleEffect");
            GameObject[] models = Children(meat.gameObject, "Raw", "Boiled");
            models[0].SetActive(true);
            meat.Set("objModel", models).Set("objSmoke", Obj("Smoke", meat.gameObject).Inactive());
            PowderEvent pepper = Shaker("Pepper", interactive, -0.4f, 0.3f);
            PowderEvent salt = Shaker("Salt", interactive, -0.4f, -0.2f);

            GameObject pan = Obj("Pan", drop).Box(0.3f, 0.02f, 0.3f, true);
            Obj("Effect", pan).Inactive();
            DropSteak2Event panEvent = pan.AddComponent<DropSteak2Event>().Set("objSmokeEffect", Obj("Smoke", pan).Inactive())
                .Set("img", Obj("Gauge", pan, 0, 0.4f, 0).Inactive().AddComponent<UnityEngine.UI.Image>()).Set("MAX_TIME", 10);
            panEvent.transPanSteak = pan.transform;
            panEvent.Set("objSteak_Server", meat.gameObject);
            GameObject plate = Obj("Dish", drop, 0.5f, 0, 0).Box(0.25f, 0.1f, 0.25f, true).Layer(PlaceLayer);
            Obj("Effect", plate).Inactive();
            GameObject plated = Obj("Complete", plate).Inactive();
            plate.AddComponent<DropSteakEvent>().Set("objComplete", plated)
                .Set("objDishEffect", Obj("DishEffect", plate).Inactive()).Set("objSteakEffect", Obj("SteakEffect", plate).Inactive())
                .Set("objSteakDish_Server", dish.gameObject).Set("objSteak_Server", meat.gameObject);

            GasEvent knob = Knob("Meat_Gasrange_Switch", Obj("Gasrange", interactive, 0, 0, -0.4f), plated);
            CookSteak manager = steak.AddComponent<CookSteak>().Set("objDrop", new DropEvent[] { null, panEvent });
            manager.objTEvent = new ThrowObject[] { null, dish, meat, knob, pepper, salt, knob };
        }

        /// <summary>A shaker: it sprinkles its particles ("Pepper_Particle", tag "Prop", at the
        /// nozzle in front of it) while tipped towards the floor.</summary>
        static PowderEvent Shaker(string name, GameObject parent, float x, float z)
        {
            PowderEvent shaker = Tool<PowderEvent>(name, parent, x, 0, z);
            GameObject particle = Obj(name + "_Particle", shaker.gameObject, 0, 0, 0.1f).Tagged("Prop").Inactive();
            particle.AddComponent<ParticleSystem>();
            return shaker.Set("objParticle", particle);
        }
    }
}
