/*
 * In Test mode, keeps a dish, pan or pot available at a fixed spot by spawning fresh copies of
 * pfbModel at transPos under parentPos. When the current instance leaves the trigger zone a
 * respawn is scheduled, and coming back inside cancels it. If the instance is destroyed, Update
 * replaces it at once. Dish copies are also added to the dish manager's lst_Dish.
 */
using UnityEngine;

public enum Respawn_Cook
{
    Dish,
    Pan,
    Pot
}

public class RespawnCheck : MonoBehaviour
{
    [SerializeField]
    private Respawn_Cook prop_type;

    [SerializeField]
    private GameObject instanceObj;

    [SerializeField]
    private GameObject pfbModel;

    [SerializeField]
    private Transform transPos;

    [SerializeField]
    private Transform parentPos;

    /// <summary>
    /// isRespawn stays true while a copy is made and, on the Invoke path, until ShowRespawn runs.
    /// This keeps Update and a second InitRespwan from making a duplicate.
    /// </summary>
    private bool isRespawn = false;

    void Start()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test && prop_type == Respawn_Cook.Dish)
        {
            GameMgr.GetInstance().dishmanager.lst_Dish.Add(instanceObj);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            ThrowObject obj = other.GetComponent<ThrowObject>();

            if (obj != null)
            {
                // Comparing instance IDs limits the cancel to the tracked instance, not to any
                // other copy of the same prefab.
                if (instanceObj.GetInstanceID().Equals(other.gameObject.GetInstanceID()))
                    CancelRespwan();
            }

        }
    }

    void Update()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            if (instanceObj == null && !isRespawn)
            {
                isRespawn = true;
                GameObject obj = Instantiate(pfbModel, transPos.position, transPos.rotation);
                obj.transform.SetParent(parentPos);
                // Copies take the prefab's exact name because OnTriggerExit matches on that name.
                obj.name = pfbModel.name;
                if (prop_type.Equals(Respawn_Cook.Dish))
                    GameMgr.GetInstance().dishmanager.lst_Dish.Add(obj);
                instanceObj = obj;
                isRespawn = false;
            }
        }

    }

    private void OnTriggerExit(Collider other)
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            if (other.name.Equals(pfbModel.name))
            {
                ThrowObject obj = other.GetComponent<ThrowObject>();
                if (obj != null)
                {
                    // A null instanceObj also passes, so leaving after the tracked object is gone
                    // still schedules a respawn. Dishes return after 1 second and other props
                    // after 2.
                    if (instanceObj == null || instanceObj.GetInstanceID().Equals(other.gameObject.GetInstanceID()))
                    {
                        if (prop_type.Equals(Respawn_Cook.Dish))
                            Invoke("InitRespwan", 1.0f);
                        else
                            Invoke("InitRespwan", 2.0f);
                    }
                }
            }
        }
    }

    public void Respwan()
    {
        Invoke("InitRespwan", 2.0f);
    }

    public void CancelRespwan()
    {
        // CancelInvoke by name removes every pending InitRespwan on this component, including one
        // scheduled by Respwan.
        CancelInvoke("InitRespwan");
    }

    public void InitRespwan()
    {
        if (isRespawn) return;
        isRespawn = true;
        GameObject obj = Instantiate(pfbModel, transPos.position, transPos.rotation);
        obj.transform.SetParent(parentPos);
        obj.name = pfbModel.name;
        instanceObj = obj;
        if (prop_type.Equals(Respawn_Cook.Dish))
        {
            GameMgr.GetInstance().dishmanager.lst_Dish.Add(obj);
            // The new copy is shown after 0.5 seconds for dishes and 1 second for other props.
            // isRespawn stays true until then.
            Invoke("ShowRespawn", 0.5f);
        }
        else
            Invoke("ShowRespawn", 1.0f);
    }

    public void ShowRespawn()
    {
        isRespawn = false;
        instanceObj.SetActive(true);
    }

}
