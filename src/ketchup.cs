/*
 * A ketchup bottle that pours when tipped over. While the bottle is upside down around z, an
 * emitter child is shown and a repeating sauce sound plays.
 */
using UnityEngine;

public class ketchup : ThrowObject
{
    private GameObject emitter;
    private bool sauce_on = false;
    private bool sauce_effect_on = false;

    public override void Start()
    {
        base.Start();

        emitter = gameObject.transform.Find("ketchup_emitter").gameObject;
        // objNextEffect points at the effect object under the sandwich dish trigger.
        objNextEffect = GameObject.Find("Cook/Cook_Sandwich/dish_trigger/Effect");
    }

    private void Update()
    {
        if(emitter != null)
        {
            // Pours while the z rotation is strictly between 160 and 200 degrees; for example, 180
            // pours and 90 stops. sauce_on makes the emitter and sound toggle once per change
            // instead of every frame.
            if ((Mathf.Abs(transform.eulerAngles.z) > 160f && Mathf.Abs(transform.eulerAngles.z) < 200f))
            {
                if (!sauce_on)
                {
                    emitter.SetActive(true);
                    sauce_on = true;
                    GameMgr.GetInstance().RepeatEffectOn(SoundEffect.Sauce);
                }
            }
            else
            {
                if(sauce_on == true)
                {
                    emitter.SetActive(false);
                    sauce_on = false;
                    GameMgr.GetInstance().RepeatEffectOff();
                }
            }
        }
    }
}
