/*
 * Turns a cut pineapple piece into a stored pineapple model at the next spawn point and reports it
 * to the manager, unless GameMgr reports an attached object.
 */
using UnityEngine;

public class pineapple_store : MonoBehaviour
{
    public PineappleManager pineapple_manager;
    [SerializeField]
    Transform[] pineapple_spawn_trans;
    int pineapple_count = 0;

    GameObject pineapple;
    void Start()
    {
        pineapple = Resources.Load<GameObject>("Thema/pineapple_on_stroage");
    }
    void OnTriggerEnter(Collider other)
    {
        if (GameMgr.GetInstance().GetAttachObj()) // already grab obj
        {
            return;
        }

        string strname = other.name;

        if (strname.Contains("pineapple_cut"))
        {
            Destroy(other.gameObject);                    
            Instantiate(pineapple, pineapple_spawn_trans[pineapple_count].position, pineapple_spawn_trans[pineapple_count].rotation);

            pineapple_manager.OnStore();
            // Advances one slot per stored piece, so the spawn array needs an entry for each piece
            // stored.
            pineapple_count++;
        }
    }
}
