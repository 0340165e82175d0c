/*
 * Handles the area where the baked steak is plated and finished. In Study mode a dish entering the
 * trigger is destroyed and objComplete is shown. A steak carrying both pepper and salt ends the
 * lesson through StudyResult. In Free mode a dish is snapped into place and scored, and any other
 * prop counts as a failure. Sauce, arriving as particle hits or through Add_Sauce, shows objFinish
 * and disables the inherited collider, and it takes effect only while objFinish is inactive.
 */
using UnityEngine;

using Valve.VR.InteractionSystem;


/// <summary>
/// 스테이크를 구웠을 때 호출됩니다. - 2016.11.19
/// </summary>
public class DropSteakEvent : DropEvent
{
    [SerializeField]
    private GameObject objComplete;

    [SerializeField]
    private GameObject[] objBake;
    [SerializeField]
    private GameObject objFinish;

    [SerializeField]
    private GameObject objDishEffect;
    [SerializeField]
    private GameObject objSteakEffect;

    [SerializeField]
    private GameObject objCompleteSteak;

    /// <summary>
    /// Dish and steak that the classroom server moves through Server_Steak_Dish and
    /// Server_Steak_To_Dish.
    /// </summary>
    [SerializeField]
    private GameObject objSteakDish_Server;

    [SerializeField]
    private GameObject objSteak_Server;

    private enum Steak_Bake_State
    {
        Raw = 0,
        Boiled,
        Burn
    }


    /// <summary>
    /// 파티클 충돌 2016.11.19
    /// </summary>
    /// <param name="other"></param>
    private void OnParticleCollision(GameObject other)
    {
        // An active objFinish means sauce was already applied, so only the first sauce hit counts.
        // Add_Sauce uses the same guard.
        if (other.name.Contains("Sauce") && !objFinish.activeSelf)
        {
            // With the inherited collider disabled, this area stops receiving trigger events.
            coll.enabled = false;

            objFinish.SetActive(true);
            
            HideEffect();
            
            GameMgr.GetInstance().SuccessPlay();
        }
    }

    /// <summary>
    /// 충돌감지 - 2016.11.08
    /// </summary>
    /// <param name="collision">충돌체</param>
    public override void OnCollisionEnter(Collision collision)
    {
    }

    /// <summary>
    /// 서버가 스테이크 접시를 놓았을 때 호출
    /// </summary>
    public void Server_Steak_Dish()
    {
        // Releases the server's grip on the dish by name before moving it. It then repeats the
        // Free-mode dish steps of OnTriggerEnter, but sends no classroom switch and does not call
        // Result.
        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(objSteakDish_Server.name);

        Dish_Free d = objSteakDish_Server.GetComponent<Dish_Free>();
        if (d != null)
        {
            d.isTrigger = true;

            d.RemoveAllComponent_NoColiider();

            d.FinishEvent();
            
            objSteakDish_Server.transform.position = transform.position;
            objSteakDish_Server.transform.rotation = transform.rotation;

            if (d.GetSuccess())
            {
                GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
            }
        }
    }

    /// <summary>
    /// 서버가 스테이크를 접시에 올렸을 때 호출: the steak goes onto the dish, as the student's
    /// Dish_Free_Coll puts it there.
    /// </summary>
    public void Server_Steak_To_Dish()
    {
        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(objSteak_Server.name);

        Dish_Free d = objSteakDish_Server.GetComponent<Dish_Free>();
        Steak_Free s = objSteak_Server.GetComponent<Steak_Free>();
        if (d != null && s != null)
        {
            d.steak = s;
            s.SetInTheDish(true);
            s.RemoveAllComponent_NoColiider();
            s.transform.SetParent(d.transform);
            // The steak becomes a child of the dish, 0.015 along the dish's forward axis with no
            // local rotation, so it follows the dish.
            s.transform.localPosition = Vector3.forward * 0.015f;
            s.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// 트리거체 충돌 - 2016.11.07
    /// </summary>
    /// <param name="other">충돌체</param>
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("gamemode : " + VRConfig.gamemode);
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Steak)
            {
                return;
            }

            if (other.name.Contains("Dish"))
            {
                Destroy(other.gameObject);

                HideEffect();

                objComplete.SetActive(true);
                GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
                GameMgr.GetInstance().SuccessPlay();

                // On a classroom server the dish is also released from the server's hand, by name,
                // after it is destroyed.
                if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                {
                    GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                }
            }
            
            if (other.name.Contains("Steak"))
            {
                Steak_Free s = other.gameObject.GetComponent<Steak_Free>();
                if (s != null)
                {
                    // The lesson ends only once both pepper and salt are on the steak. A steak
                    // missing either one is ignored.
                    if (s.isPepper && s.isSalt)
                    {
                        HideEffect();
                        other.gameObject.SendMessage("RemoveAllComponent_Interval", true, SendMessageOptions.DontRequireReceiver);

                        GameMgr.GetInstance().StudyResult();
                    }
                }
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            // Outside the steak theme, Free mode ignores everything entering this area.
            if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Steak)
            {
                // On the server, Free-mode trigger entries are ignored entirely.
                if (VRConfig.isServer)
                {
                    return;
                }

                string nameStr = other.name;
                if (nameStr.Contains("Dish"))
                {
                    Dish_Free dish = other.gameObject.GetComponent<Dish_Free>();
                    if (dish != null)
                    {
                        dish.SetTrigger(true);

                        dish.RemoveAllComponent_NoColiider();

                        dish.FinishEvent();

                        other.gameObject.transform.position = transform.position;
                        other.gameObject.transform.rotation = transform.rotation;

                        if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                        {
                            GameMgr.GetInstance().SendSwitch((int)Event_Type.Steak_Drop_Dish, 0);
                        }

                        // Result is called only when the dish reports success. Otherwise the dish
                        // stays placed with no result.
                        if (dish.GetSuccess())
                        {
                            GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
                            GameMgr.GetInstance().Result();
                        }
                    }
                }
                else if (nameStr.Contains("Steak"))
                {
                    // Objects named with "Steak" neither succeed nor fail here.
                    return;
                }
                else
                {
                    // Any other object entering during the steak theme is a failure and is sent
                    // back through its ThrowObject's Reposit.
                    GameMgr.GetInstance().Fail_Renew();
                    other.gameObject.GetComponent<ThrowObject>().Reposit();
                }
            }
        }
    }
    


    /// <summary>
    /// 스테이크에 소스가 추가되었을 때 호출됩니다. - 2016.11.25
    /// </summary>
    public void Add_Sauce()
    {
        if (!objFinish.activeSelf)
        {
            coll.enabled = false;

            objFinish.SetActive(true);

            HideEffect();

            GameMgr.GetInstance().SuccessPlay();
        }
    }

    /// <summary>
    /// 파티클 끄기
    /// </summary>
    public override void HideEffect()
    {
        // The base effects are hidden first, then the two extra hint objects this area owns.
        base.HideEffect();

        objDishEffect.SetActive(false);
        objSteakEffect.SetActive(false);
    }
}
