/*
 * Drives the blender. Switching on spins the blade and, once the linked trigger holds at least
 * three fruits, starts a mix whose visible juice depends on the game mode and theme. Cook and
 * Client modes show a prebuilt tomato or pineapple juice object, other non-Free modes spawn a
 * themed Obi emitter, and Free mode spawns one colored emitter and keeps it in juice. Switch_Off
 * stops the spin, releases the cover and cup as the mode allows, and tints and fills the cup's
 * water.
 */
using UnityEngine;

public class blender_blade : MonoBehaviour
{
    private bool switch_on;
    public float rotate_speed;
    public GameObject tomato_juice;
    public GameObject pineapple_juice;
    public GameObject cover;
    public blender_cup cup;
    public blender_switch dial;
    public Transform juice_trans;
    public GameObject juice;
    public blender_trigger_new trigger;

    private void Start()
    {
        // The layer numbers are used as given; Physics.IgnoreLayerCollision is global, so these
        // layer pairs stop colliding everywhere in the scene.
        Physics.IgnoreLayerCollision(10, 11);
        Physics.IgnoreLayerCollision(10, 12);
    }

    public void Switch_On()
    {
        // Calls made while already on do nothing; switch_on is set even with too few fruits, so
        // the blade still spins without mixing.
        if (!switch_on)
        {
            switch_on = true;
            if (VRConfig.gamemode != (int)VRConfig.GameMode.Free)
            {
                if (trigger.Get_fruit_count() >= 3)
                {
                    trigger.Mix_Fruit();
                    cover.SetActive(true);
                    dial.is_mixing = true;
                    // Cook and Client modes only reveal scene objects here and leave the fruit
                    // count as it was.
                    if (VRConfig.gamemode == (int)VRConfig.GameMode.Cook || VRConfig.gamemode == (int)VRConfig.GameMode.Client)
                    {
                        if (GameMgr.GetInstance().nCurThemaNo == (int)GameMgr.TOMATO)
                        {
                            tomato_juice.SetActive(true);
                        }
                        else if (GameMgr.GetInstance().nCurThemaNo == (int)GameMgr.PINEAPPLE)
                        {
                            pineapple_juice.SetActive(true);
                        }
                    }
                    else
                    {
                        // The spawned emitter's renderer overwrites slot 0 (tomato) or slot 1
                        // (pineapple) of the camera's fluid renderer list, so that list needs at
                        // least two entries.
                        Obi.ObiParticleRenderer[] renderers = Camera.main.GetComponent<Obi.ObiFluidRenderer>().particleRenderers;
                        GameObject obj;
                        if (GameMgr.GetInstance().nCurThemaNo == (int)GameMgr.TOMATO)
                        {
                            obj = GameObject.Instantiate(Resources.Load<GameObject>("Thema/t_juice_emitter"));
                            obj.transform.SetParent(GameObject.Find("blender").transform);
                            obj.transform.SetPositionAndRotation(juice_trans.position, juice_trans.rotation);
                            renderers[0] = obj.GetComponent<Obi.ObiParticleRenderer>();
                        }
                        else if (GameMgr.GetInstance().nCurThemaNo == (int)GameMgr.PINEAPPLE)
                        {
                            obj = GameObject.Instantiate(Resources.Load<GameObject>("Thema/p_juice_emitter"));
                            obj.transform.SetParent(GameObject.Find("blender").transform);
                            obj.transform.SetPositionAndRotation(juice_trans.position, juice_trans.rotation);
                            renderers[1] = obj.GetComponent<Obi.ObiParticleRenderer>();
                        }
                        // Resetting the count to 0 means another mix needs three fresh fruits.
                        trigger.Set_fruit_count(0);
                    }
                }
            }
            else
            {
                // The juice == null check blocks a second mix until Switch_Off has handed the
                // previous one to the cup.
                if (trigger.Get_fruit_count() >= 3 && juice == null)
                {
                    trigger.Mix_Fruit();
                    juice = GameObject.Instantiate(Resources.Load<GameObject>("Thema/juice_emitter"));
                    juice.transform.SetParent(GameObject.Find("blender").transform);
                    juice.transform.SetPositionAndRotation(juice_trans.position, juice_trans.rotation);
                    juice.transform.localScale = juice_trans.localScale;
                    // The trigger's color and color index are copied onto the emitter; Switch_Off
                    // later reads the same nColorIdx to tint the cup.
                    juice.GetComponent<Obi.ObiParticleRenderer>().particleColor = trigger.cCurrentColor;
                    juice.GetComponent<obi_collision>().nColorIdx = trigger.nColorIdx;
                    cup.objEmitter = juice.gameObject;
                    cover.SetActive(true);
                    dial.is_mixing = true;

                    Obi.ObiParticleRenderer[] renderers = Camera.main.GetComponent<Obi.ObiFluidRenderer>().particleRenderers;
                    // Free mode always uses slot 1, replacing whatever renderer was there.
                    renderers[1] = juice.GetComponent<Obi.ObiParticleRenderer>();
                    trigger.Set_fruit_count(0);
                }
            }
        }
    }

    public void Switch_Off()
    {
        // Clearing this stops the rotation in Update.
        switch_on = false;

        // Free mode has juice to hand over only when Switch_On mixed some.
        if (VRConfig.gamemode == (int)VRConfig.GameMode.Free && juice != null)
        {
            cover.SetActive(false);
            cup.TurnOn_Throwable();
            // The emitter is only deactivated, not destroyed, and clearing juice lets Switch_On
            // mix again.
            juice.SetActive(false);
            juice = null;
            Renderer water_color = cup.objWater.GetComponent<Renderer>();
            // RED gives a red tint; every other index falls back to yellow.
            switch (trigger.nColorIdx)
            {
                case (int)PHASE.RED:
                    water_color.material.SetColor("_Color", Color.red);
                    break;

                default:
                    water_color.material.SetColor("_Color", Color.yellow);
                    break;
            }
            cup.ShowWater();
        }
        else if (VRConfig.gamemode == (int)VRConfig.GameMode.Cook)
        {
            // In Cook mode the cover and cup are released only at step 4; at other steps they stay
            // as they are.
            if (GameMgr.GetInstance().nCurStepNo == 4)
            {
                cover.SetActive(false);
                cup.TurnOn_Throwable();
            }
        }
        else if (VRConfig.gamemode == (int)VRConfig.GameMode.Client)
        {
            cover.SetActive(false);
            cup.TurnOn_Throwable();
        }

        // The prebuilt juice shows only while a mix runs; without it the cup stays empty.
        if ((VRConfig.gamemode == (int)VRConfig.GameMode.Cook || VRConfig.gamemode == (int)VRConfig.GameMode.Client) && (tomato_juice.activeSelf || pineapple_juice.activeSelf))
        {
            tomato_juice.SetActive(false);
            pineapple_juice.SetActive(false); ;
            cup.SetEffect(true);
            // Here the tint follows the theme: tomato gives red, and any other theme gives yellow.
            if (GameMgr.GetInstance().nCurThemaNo == (int)GameMgr.TOMATO)
            {
                Renderer water_color = cup.objWater.GetComponent<Renderer>();
                water_color.material.SetColor("_Color", Color.red);
            }
            else
            {
                Renderer water_color = cup.objWater.GetComponent<Renderer>();
                water_color.material.SetColor("_Color", Color.yellow);
            }
            cup.ShowWater();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Prop")
        {
            return;
        }
    }

    private  void Update()
    {
        if (switch_on)
        {
            // The blade turns about its own up axis at rotate_speed degrees per second, so 360
            // gives one turn per second.
            transform.Rotate(Vector3.up, this.rotate_speed * Time.deltaTime);
        }
    }
}
