/*
 * Storage bin for cut fruit in the pineapple or tomato themes. Start narrows the serialized
 * manager to whichever of the two managers its object carries and loads the matching stored-fruit
 * prefab. A cut piece of the matching fruit is counted with the manager, removed, and replaced by
 * a stored-fruit model at the next spawn point. In Free mode any other object counts as a fail and
 * is put back.
 */
using UnityEngine;

public class fruit_store : MonoBehaviour
{
    [SerializeField]
    private ThemaMgr manager;

    [SerializeField]
    Transform[] spawn_trans;
    int count = 0;

    GameObject new_fruit;
    private void Start()
    {
        // If the object carries neither manager, new_fruit stays null, and both accept branches
        // below fail their manager test.
        if(manager.GetComponent<PineappleManager>() != null)
        {
            manager = manager.GetComponent<PineappleManager>();
            new_fruit = Resources.Load<GameObject>("Thema/pineapple_on_stroage");
        }
        else if(manager.GetComponent<TomatoManager>() != null)
        {
            manager = manager.GetComponent<TomatoManager>();
            new_fruit = Resources.Load<GameObject>("Thema/tomato_on_stroage");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        string objname = other.name;
        if (other.tag == "fruit")
        {
            if (objname.Contains("tomato_cut") && manager.GetComponent<TomatoManager>() != null)
            {
                // On a classroom server the holding hand is released by name before the object is
                // destroyed.
                if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                    GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                ((TomatoManager)manager).OnStore();
                other.GetComponent<ThrowObject>().FinishEvent();
                Destroy(other.gameObject);
                Spawn_fruit();
            }
            else if (objname.Contains("pineapple_cut") && manager.GetComponent<PineappleManager>() != null)
            {
                if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                    GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                ((PineappleManager)manager).OnStore();
                other.GetComponent<ThrowObject>().FinishEvent();
                Destroy(other.gameObject);
                Spawn_fruit();
            }
            else
            {
                if(VRConfig.gamemode == VRConfig.Gamemode.Free)
                {
                    Debug.Log("free error??");
                    GameMgr.GetInstance().Fail_Renew();
                    other.GetComponent<ThrowObject>().Reposit();
                }
            }
            // Played for every fruit-tagged object, whether it was accepted or not.
            GameMgr.GetInstance().PlayEffect2(SoundEffect.PutFruit);
        }
        else
        {
            if(VRConfig.gamemode == VRConfig.Gamemode.Free)
            {
                // Stored-fruit models spawned into the bin keep "on_stroage" in their instantiated
                // name, so they do not count as a fail.
                if (objname.Contains("on_stroage")) return;

                GameMgr.GetInstance().Fail_Renew();
                other.GetComponent<ThrowObject>().Reposit();
            }
        }
    }

    /// <summary>
    /// count is clamped to the last spawn point, so with three points the fourth and later fruit
    /// all appear at index 2.
    /// </summary>
    void Spawn_fruit()
    {
        if (count >= spawn_trans.Length)
            count = spawn_trans.Length - 1;
        GameObject spawn_fruit = Instantiate(new_fruit, spawn_trans[count].position, spawn_trans[count].rotation);
        spawn_fruit.transform.SetParent(GameObject.Find("Cook").GetComponent<Transform>());
        count++;
    }
}
