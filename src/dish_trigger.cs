/*
 * Accepts a dish dropped into the sandwich theme's serving area. In Study it replaces the dish
 * with a completed-dish prefab loaded in Start and scores a success. In Free it snaps the dropped
 * Dish_Free into place and shows the result if that dish reports success. Test mode does nothing.
 */
using UnityEngine;

public class dish_trigger : MonoBehaviour
{
    [SerializeField] Transform dish_trans;
    GameObject pfbCompletedDish;
    [SerializeField] GameObject pfbDish;
    [SerializeField] private GameObject pfbCompleteSandwich; 
    void Start()
    {
        pfbCompletedDish = Resources.Load<GameObject>("Thema/completed_dish");
    }

    private void OnTriggerEnter(Collider other)
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Sandwich && other.name.Contains("Dish"))
            {
                if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                    GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);

                GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
                // Removing this trigger's own collider means the Study handoff happens once, and
                // later dishes no longer trigger it.
                Destroy(GetComponent<Collider>());
                other.GetComponent<ThrowObject>().FinishEvent();
                Destroy(other.gameObject);

                // The completed dish takes the exact pose of dish_trans and is parented under
                // "Cook".
                var completedDish = Instantiate(pfbCompletedDish, dish_trans.position, dish_trans.rotation);
                completedDish.transform.SetParent(GameObject.Find("Cook").transform);

                Debug.Log("create");

                GameMgr.GetInstance().SuccessPlay();
            }
        } else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Sandwich && other.name.Contains("Dish"))
            {
                Dish_Free dish = other.GetComponent<Dish_Free>();
                if (dish != null)
                {
                    dish.isTrigger = true;
                    // After this call the dish's event ends and it is snapped to dish_trans and
                    // parented under Cook. Result is called only when GetSuccess is true.
                    dish.RemoveAllComponent_NoColiider();
                    dish.FinishEvent();
                    
                    other.gameObject.transform.position = dish_trans.position;
                    other.gameObject.transform.rotation = dish_trans.rotation;
                    other.gameObject.transform.SetParent(GameObject.Find("Cook").transform);
                    
                    if(dish.GetSuccess()) GameMgr.GetInstance().Result();
                }
            }
        }
        else
        {

        }
    }
}
