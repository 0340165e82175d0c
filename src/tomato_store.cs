/*
 * Storage trigger for cut tomatoes. When an object named tomato_cut enters and GetAttachObj() is
 * not true, the object is replaced by a stored tomato at the next spawn point and the manager is
 * told.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class tomato_store : MonoBehaviour
{
    public TomatoManager tomato_manager;
    [SerializeField]
    private Transform[] tomato_spawn_trans;
    private int tomato_count;
    private GameObject tomato;

    private void Start()
    {
        tomato = Resources.Load<GameObject>("Thema/tomato_on_stroage");
    }
    private void OnTriggerEnter(Collider other)
    {
        // Pieces are not stored while the game manager reports an attached object.
        if (GameMgr.GetInstance().GetAttachObj()) return;
        if(other.name.Contains("tomato_cut"))
        {
            Destroy(other.gameObject);
            // tomato_count indexes the spawn points, so no more pieces can be stored than
            // tomato_spawn_trans has entries.
            GameObject.Instantiate(tomato, tomato_spawn_trans[tomato_count].position, tomato_spawn_trans[tomato_count].rotation);
            tomato_manager.OnStore();

            tomato_count++;
        }
    }
}
