/*
 * Grabbable sauce bottle that pours when it is turned over. Each frame it checks the z rotation.
 * Entering the 160–200 degree band turns on the child steak_sauce_emitter and a repeating sauce
 * sound, and leaving the band turns both off.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class Steak_Sauce : ThrowObject
{
    private GameObject emitter;
    private bool sauce_on;

    public override void Start()
    {
        base.Start();
        emitter = gameObject.transform.Find("steak_sauce_emitter").gameObject;
    }

    private void Update()
    {
        if(emitter != null)
        {
            // eulerAngles.z lies in 0–360, so this band is the upside-down range centred on 180
            // degrees.
            if (Mathf.Abs(transform.eulerAngles.z) > 160 && Mathf.Abs(transform.eulerAngles.z) < 200)
            {
                // sauce_on makes each switch happen once per transition, not on every frame.
                if (!sauce_on)
                {
                    emitter.SetActive(true);
                    sauce_on = true;
                    GameMgr.GetInstance().RepeatEffectOn(SoundEffect.Sauce);
                }
            }
            else
            {
                if (sauce_on)
                {
                    emitter.SetActive(false);
                    sauce_on = false;
                    GameMgr.GetInstance().RepeatEffectOff();

                }
            }
        }

    }

}
