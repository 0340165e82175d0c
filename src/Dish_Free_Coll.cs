/*
 * Handles the trigger inside a plate and routes each object that enters to the parent Dish_Free
 * according to the game mode. In Test mode, props are recorded in in_dish_object and
 * in_dish_sandwich, and the parent's bread count and the plate scale are updated; a second bread
 * calls GroupRemove, which grades the stack and attaches it. In Test mode a glued, undelivered
 * plate also destroys itself and its props after DESTROY_TIME seconds. In Free mode each accepted
 * prop is destroyed and its name is passed to Sandwich_Free, a wrong item fails the round and is
 * sent back, and completion goes through GroupRemove_Free. A steak accepted on an empty plate is
 * parented to it and sets the food number to 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class Dish_Free_Coll : MonoBehaviour {

    /// <summary>
    /// The plate this collider belongs to; its isGlue, isSteak, nIdBread and nFoodNum fields hold
    /// the plate's state and are read and written here.
    /// </summary>
    [SerializeField]
    private Dish_Free parent;
    /// <summary>
    /// Found on this same object in Start; Free mode passes each accepted prop's name to it.
    /// </summary>
    private Sandwich_Free sand_free;

    [SerializeField]
    private GameObject objParticleEffect;

    /// <summary>
    /// Set while GroupRemove runs, so a nested call returns at once; it is cleared again before
    /// that call ends.
    /// </summary>
    private bool isRemove = false;

    /// <summary>
    /// Instance ID of the last prop handled in Test mode, so repeated enter events from one object
    /// count once; OnTriggerExit resets it to -1.
    /// </summary>
    private int nCurrentID = -1;

    /// <summary>
    /// Every prop accepted in Test mode, keyed by instance ID; its count drives DynamicScale, and
    /// its values are destroyed when the timer runs out.
    /// </summary>
    public Dictionary<int, GameObject> in_dish_object = new Dictionary<int, GameObject>();
    /// <summary>
    /// Props added while at least one bread is on the plate, keyed the same way; GroupRemove grades
    /// and attaches these.
    /// </summary>
    public Dictionary<int, GameObject> in_dish_sandwich = new Dictionary<int, GameObject>();
    private List<int> in_dish_freemode = new List<int>();

    // 들어간 아이템에 맞게 위치 수정
    public Vector3 GetPosition(string props, Vector3 data)
    {
        // Keeps only the z of the given local position and zeroes x and y, lifting a tomato to y
        // 0.025. For example, (0.1, 0.2, 0.3) becomes (0, 0, 0.3) for bread.
        Vector3 pos = Vector3.zero;
        pos.z = data.z;

        // 토마토 일때
        if (props.Equals("Tomato"))
            pos.y = 0.025f;

        return pos;
    }

    void Start () {
        sand_free = GetComponent<Sandwich_Free>();
    }

    public Dish_Free GetParent()
    {
        return parent;
    }

    /// <summary>
    /// Seconds a glued, undelivered plate may sit in Test mode before Update destroys it. A prop
    /// added once 10 or more seconds have run takes 5 seconds off the elapsed time, so at 14 s it
    /// drops back to 9 s.
    /// </summary>
    private const int DESTROY_TIME = 20;
    private float fDestroyTime = 0;
    /// <summary>
    /// Ensures the props are destroyed in one pass only, because Update can run again before the
    /// plate itself is gone.
    /// </summary>
    private bool isDestroy = false;

    // Update is called once per frame
    void Update () {
        if (VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            if (parent.isGlue && !parent.isDelivery)
            {
                // The timer stops growing at the limit, so later frames keep passing the check
                // below.
                if (fDestroyTime < DESTROY_TIME)
                    fDestroyTime += Time.deltaTime;

                if (fDestroyTime >= DESTROY_TIME)
                {
                    if (in_dish_object.Count > 0 && !isDestroy)
                    {
                        isDestroy = true;
                        List<GameObject> objList = new List<GameObject>();
                        foreach (int key in in_dish_object.Keys)
                        {
                            objList.Add(in_dish_object[key]);
                        }

                        for (int i = 0; i < objList.Count; i++)
                        {
                            Destroy(objList[i]);
                        }
                    }

                    Destroy(parent.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Every branch depends on the game mode; modes other than Test and Free ignore entering
    /// objects.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            // 스테이크는 충돌체 그대로 보존
            if (other.gameObject.name.Contains("Steak"))
            {
                // A steak sticks only to a plate that has no steak and nothing glued yet; isSteak
                // is set even if the steak lacks Steak_Free.
                if (!parent.isSteak && !parent.isGlue)
                {
                    parent.isSteak = true;
                    Steak_Free st_free = other.gameObject.GetComponent<Steak_Free>();
                    if (st_free != null)
                    {
                        parent.steak = st_free;

                        st_free.SetInTheDish(true);
                        st_free.SendMessage("RemoveAllComponent_Interval", true, SendMessageOptions.DontRequireReceiver);

                        // The plate's own collider is removed, and its entry in the game manager's
                        // tray table is dropped first if present.
                        Collider coll = GetComponent<Collider>();
                        if (coll != null)
                        {
                            if (GameMgr.GetInstance().in_tray_object.ContainsKey(coll.gameObject.GetInstanceID()))
                            {
                                GameMgr.GetInstance().in_tray_object.Remove(coll.gameObject.GetInstanceID());
                                Destroy(coll);
                            }
                            else
                            {
                                Destroy(coll);
                            }
                        }

                        st_free.gameObject.transform.SetParent(parent.transform);

                        parent.isGlue = true;
                        parent.nFoodNum = 4;
                    }
                }
            }
            else
            {
                GameObject obj = other.gameObject;
                // Only objects tagged Prop or fruit count as sandwich ingredients.
                if (obj.tag.Equals("Prop") || obj.tag.Equals("fruit"))
                {
                    // 동일 아이디면 한번만 체크함.
                    if (nCurrentID == obj.GetInstanceID())
                        return;

                    nCurrentID = obj.GetInstanceID();

                    // Once two breads are on the plate, the sandwich is closed and later props are
                    // ignored.
                    if (parent.nIdBread < 2)
                    {
                        stroage_props prop = other.gameObject.GetComponent<stroage_props>();
                        if (prop != null)
                        {
                            switch (prop.prop.ToString())
                            {
                                case ("Bread"):
                                    {
                                        // Bread is glued by parenting it to the plate. The first
                                        // slice is squared up and placed through GetPosition,
                                        // while the closing slice keeps where it landed.
                                        other.gameObject.transform.SetParent(parent.transform);
                                        parent.isGlue = true;
                                        parent.nIdBread++;

                                        if (parent.nIdBread != 2)
                                        {
                                            other.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                                            other.gameObject.transform.localPosition = GetPosition(prop.prop.ToString(), other.gameObject.transform.localPosition);
                                        }

                                        break;
                                    }
                            }

                            if (fDestroyTime >= (DESTROY_TIME - 10))
                                fDestroyTime -= 5;

                            // 해시에 추가
                            if (!in_dish_object.ContainsKey(other.gameObject.GetInstanceID()))
                                in_dish_object.Add(other.gameObject.GetInstanceID(), other.gameObject);

                            // The first bread already counts here because nIdBread was raised
                            // above; anything placed on the bare plate stays out of
                            // in_dish_sandwich.
                            if (parent.nIdBread != 0)
                            {
                                if (!in_dish_sandwich.ContainsKey(other.gameObject.GetInstanceID()))
                                    in_dish_sandwich.Add(other.gameObject.GetInstanceID(), other.gameObject);
                            }

                            if (parent.nIdBread == 1 && prop.prop.ToString().Equals("Bread"))
                            {
                                // Receivers are optional, so a bread without
                                // SetHoldCollider_Interval is unaffected.
                                other.gameObject.SendMessage("SetHoldCollider_Interval", true, SendMessageOptions.DontRequireReceiver);
                            }

                            // 빵이 2개면
                            if (parent.nIdBread == 2)
                            {
                                // Closing the sandwich restarts the destroy timer, shows the
                                // particle after half a second and grades the stack.
                                fDestroyTime = 0;
                                Invoke("ShowCompleteParticle", 0.5f);
                                GroupRemove();
                            }

                            DynamicScale();
                        }
                    }
                }
            }
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            if (other.gameObject.name.Contains("Steak"))
            {
                Steak_Free steak = other.gameObject.GetComponent<Steak_Free>();

                Debug.Log("Complete get in");

                // 접시에 담기면 판정
                if (steak != null)
                {
                    if (!parent.isSteak && !parent.isGlue)
                    {
                        parent.isSteak = true;
                        // A steak that is not in the Boil state fails the round and is returned,
                        // while the plate stays flagged isSteak.
                        if (steak.nCurBakeState != Steak_State.Boil)
                        {
                            GameMgr.GetInstance().Fail_Renew();
                            steak.ImmediatelyReposit();
                            return;
                        }

                        if(VRConfig.playmode == VRConfig.Playmode.Classroom)
                        {
                            GameMgr.GetInstance().SendSwitch(9);
                        }

                        // The plate's trigger flag is copied to the steak; Result is requested
                        // only for a trigger plate whose steak succeeded.
                        steak.isTrigger = parent.isTrigger;
                        if(parent.isTrigger && steak.GetSuccess())
                        {
                            GameMgr.GetInstance().Result();
                        }

                        parent.isGlue = true;
                        parent.nFoodNum = 4;
                    }
                    else
                    {
                        // A plate that already has a steak or is glued still reports the event and
                        // the result, then takes this steak below as well.
                        if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                        {
                            GameMgr.GetInstance().SendSwitch(9);
                        }
                        if (parent.isTrigger && steak.GetSuccess())
                        {
                            GameMgr.GetInstance().Result();
                        }
                    }
                    // 스테이크를 미션 아이템에 붙임.
                    parent.steak = steak;
                    steak.SetInTheDish(true);
                    steak.RemoveAllComponent_NoColiider();
                    steak.gameObject.transform.SetParent(parent.transform);
                    // The steak is seated 0.015 units along the plate's local forward axis with no
                    // rotation.
                    steak.gameObject.transform.localPosition = Vector3.forward * 0.015f;
                    steak.gameObject.transform.localRotation = Quaternion.identity;
                }
            }
            else
            {
                GameObject obj = other.gameObject;
                if (obj.tag.Equals("Prop") || obj.tag.Equals("fruit"))
                {
                    if (parent.nIdBread < 2)
                    {
                        stroage_props prop = other.GetComponent<stroage_props>();
                        // propName stays null only when the prop component is missing, and that
                        // case is skipped just below.
                        string propName = prop != null ? prop.prop.ToString() : null;
                        if (prop != null)
                        {
                            switch (propName)
                            {
                                case ("Bread"):
                                    {
                                        // 그릇 판정
                                        parent.isGlue = true;

                                        // The second bread is accepted only if ChkSuccess passes;
                                        // otherwise the round fails and the bread is returned.
                                        if (parent.nIdBread == 1)
                                        {
                                            if(!ChkSuccess())
                                            {
                                                GameMgr.GetInstance().Fail_Renew();
                                                prop.ImmediatelyReposit();
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            // The first bread calls Respawn on the SandwichManager
                                            // of the object named Cook_Sandwich.
                                            GameObject.Find("Cook_Sandwich").GetComponent<SandwichManager>().Respawn();
                                        }

                                        parent.nIdBread++;

                                        break;
                                    }
                                case ("Cabbage"):
                                case ("Ham"):
                                case ("Tomato"):
                                    {
                                        // 빵이 닿지 않으면 비움
                                        if (parent.nIdBread == 0)
                                        {
                                            GameMgr.GetInstance().Fail_Renew();
                                            prop.ImmediatelyReposit();
                                            return;
                                        }

                                        break;
                                    }
                                // Any prop type other than bread, cabbage, ham or tomato fails the
                                // round.
                                default:
                                    {
                                        GameMgr.GetInstance().Fail_Renew();
                                        prop.ImmediatelyReposit();
                                        return;
                                    }
                            }

                            if (parent.nIdBread == 1 && prop.prop.ToString().Equals("Bread"))
                            {
                                other.gameObject.SendMessage("SetHoldCollider_Interval", true, SendMessageOptions.DontRequireReceiver);
                            }


                            // 빵이 2개면
                            if (parent.nIdBread == 2)
                            {
                                // In Free mode every accepted prop is destroyed and its name
                                // handed to MakeMaterial; the second bread also shows the particle
                                // and finishes through GroupRemove_Free.
                                Destroy(other.gameObject);

                                sand_free.MakeMaterial(propName);

                                Invoke("ShowCompleteParticle", 0.5f);

                                GroupRemove_Free();
                            }
                            else
                            {
                                Destroy(other.gameObject);

                                sand_free.MakeMaterial(propName);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Invoked by name with a 0.5 second delay, so renaming it breaks the completion effect without
    /// a compile error.
    /// </summary>
    public void ShowCompleteParticle()
    {
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
        objParticleEffect.SetActive(true);
    }

    /// <summary>
    /// Grades the stack and attaches it, then asks for the result only on a trigger plate whose
    /// parent reports success.
    /// </summary>
    public void GroupRemove_Free()
    {
        GroupRemove();

        if(parent.isTrigger && parent.GetSuccess())
        {
            GameMgr.GetInstance().Result();
        }
    }

    /// <summary>
    /// 조건확인 , 토마토, 햄, 양상추
    /// </summary>
    public bool ChkSuccess()
    {
        // Counts ingredient types among the stored objects and skips destroyed ones. Each of the
        // three needs at least one; extra types and duplicates do not matter, so two tomatoes, one
        // ham and no cabbage give false.
        int tomato = 0;
        int ham = 0;
        int cabbage = 0;

        foreach (int key in in_dish_sandwich.Keys)
        {
            GameObject obj = in_dish_sandwich[key];
            if(obj != null)
            {
                stroage_props props = obj.GetComponent<stroage_props>();
                switch(props.prop.ToString())
                {
                    case "Tomato":
                        tomato++;
                        break;

                    case "Ham":
                        ham++;
                        break;

                    case "Cabbage":
                        cabbage++;
                        break;
                }
            }
        }

        if (tomato > 0 && ham > 0 && cabbage > 0)
            return true;
        else
            return false;
    }

    public void GroupRemove()
    {
        if (isRemove)
            return;

        isRemove = true;

        // Besides counting, each stored object is parented to the plate and told to run
        // RemoveAllComponent_Interval, so the stack becomes one piece.
        bool hasPineapple = false;
        int tomato = 0;
        int ham = 0;
        int cabbage = 0;

        foreach (int key in in_dish_sandwich.Keys)
        {
            if(in_dish_sandwich[key].name.Contains("pineapple"))
            {
                hasPineapple = true;
            }

            GameObject obj = in_dish_sandwich[key];
            if(obj != null)
            {
                stroage_props props = obj.GetComponent<stroage_props>();
                
                switch (props.prop.ToString())
                {
                    case "Tomato":
                        tomato++;
                        break;

                    case "Ham":
                        ham++;
                        break;

                    case "Cabbage":
                        cabbage++;
                        break;
                }
            }

            in_dish_sandwich[key].transform.SetParent(parent.transform);
            in_dish_sandwich[key].SendMessage("RemoveAllComponent_Interval", true, SendMessageOptions.DontRequireReceiver);
        }

        // A sandwich passes with at least one tomato, ham and cabbage and no object whose name
        // contains pineapple, and success sets food number 2. Either way both tables are cleared,
        // so the plate starts counting afresh.
        if (!hasPineapple && tomato > 0 && ham > 0 && cabbage > 0)
        {
            parent.nFoodNum = 2;
            parent.SetSuccess(true);
        }
        else
        {
            parent.SetSuccess(false);
        }
        isRemove = false;

        in_dish_object.Clear();
        in_dish_sandwich.Clear();
    }

    private void OnTriggerExit(Collider other)
    {
        if (VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            // 스테이크는 충돌체 그대로 보존
            if (other.gameObject.name.Contains("Steak"))
            {
                // The steak is told it has left the dish; if it is also tagged Prop, the handling
                // below still runs for it.
                other.gameObject.SendMessage("SetInTheDish", false, SendMessageOptions.DontRequireReceiver);
            }

            GameObject obj = other.gameObject;
            if (obj.tag.Equals("Prop"))
            {
                Debug.Log("Exit... name : " + other.gameObject.name);

                // While only one bread is down, a leaving object named with bread is ignored, so
                // the base slice stays counted.
                if (parent.nIdBread == 1 && other.name.Contains("bread"))
                    return;

                // Clearing nCurrentID lets the same object count again if it re-enters.
                nCurrentID = -1;

                if (in_dish_sandwich.ContainsKey(other.gameObject.GetInstanceID()))
                    in_dish_sandwich.Remove(other.gameObject.GetInstanceID());

                // The item left the plate, so it no longer counts toward the scale or the timer.
                if (in_dish_object.Remove(other.gameObject.GetInstanceID()))
                    DynamicScale();
            }
        }
    }

    // 남은 개수마다 스케일 조정.
    public void DynamicScale()
    {
        // Sets the parent's y scale to 1 plus 2 per recorded prop and keeps x and z; 0 props give
        // 1 and 3 props give 7.
        Vector3 scale = gameObject.transform.parent.transform.localScale;
        gameObject.transform.parent.transform.localScale = new Vector3(scale.x, 1 + (2 * in_dish_object.Count), scale.z);
    }
}
