/*
 * Turns a whole fruit placed on the cutting board into its on-board version and restocks the
 * shelf. It reacts when a fruit-tagged collider whose name contains pineapple_on_shelf or
 * tomato_on_shelf enters. The piece ends its event and is destroyed, and the board's own collider
 * is switched off so no second fruit is taken. Two prefabs from Resources are then spawned at the
 * serialized points and parented under the Cook object. Study mode does this only in the matching
 * preparation theme and reports success. Free mode does it in that theme and otherwise fails and
 * sends the fruit back; other modes do it with no theme check.
 */
using UnityEngine;

public class board_trigger : MonoBehaviour
{
    /// <summary>
    /// The _t points are used by the tomato branch and the _p points by the pineapple branch. Board
    /// points get the on-board prefab and shelf points get the replacement shelf fruit.
    /// </summary>
    [SerializeField]
    Transform board_spawn_trans_t;
    [SerializeField]
    Transform board_spawn_trans_p;
    [SerializeField]
    Transform shelf_spawn_trans_t;
    [SerializeField]
    Transform shelf_spawn_trans_p;
    void OnTriggerEnter(Collider other)
    {
        // Only fruit-tagged objects are handled; one that matches neither name still plays the put
        // sound at the end.
        if(other.tag == "fruit"){
            // Contains also matches clone names such as the renamed pineapple_on_shelf(Clone).
            if(other.name.Contains("pineapple_on_shelf")){                
                if(VRConfig.gamemode == VRConfig.Gamemode.Study){
                    // The classroom server frees the holding hand, by object name, before the
                    // piece is destroyed.
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    // In Study mode, a pineapple outside Pre_Pineapple is left where it is, with
                    // no failure and no reposit.
                    if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Pineapple)
                    {
                        // FinishEvent runs before Destroy. Disabling this collider makes the board
                        // take a single fruit, and nothing in this class turns it back on.
                        other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                        Destroy(other.gameObject);
                        GetComponent<Collider>().enabled = false;
                        GameMgr.GetInstance().SuccessPlay();
                        // The prefab names must match the Resources folder exactly, including the
                        // capital P in "Pineapple_on_shelf"; a missing prefab makes Instantiate
                        // fail. The new shelf pineapple is renamed so the name checks know it.
                        GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/pineapple_on_board") , board_spawn_trans_p.position , board_spawn_trans_p.rotation);
                        GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/Pineapple_on_shelf") , shelf_spawn_trans_p.position , shelf_spawn_trans_p.rotation);
                        On_Shelf_Obj.name = "pineapple_on_shelf(Clone)";
                        // Both new objects go under Cook, which GameObject.Find must locate as an
                        // active object.
                        On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                        On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    }
                }
                else if(VRConfig.gamemode == VRConfig.Gamemode.Free){
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Pineapple)
                    {
                        other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                        Destroy(other.gameObject);
                        GetComponent<Collider>().enabled = false;
                        GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/pineapple_on_board") , board_spawn_trans_p.position , board_spawn_trans_p.rotation);
                        GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/Pineapple_on_shelf") , shelf_spawn_trans_p.position , shelf_spawn_trans_p.rotation);
                        On_Shelf_Obj.name = "pineapple_on_shelf(Clone)";
                        On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                        On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    } else {
                            // Wrong theme in Free mode: Fail_Renew runs, then the fruit goes back
                            // through Reposit.
                            GameMgr.GetInstance().Fail_Renew();
                        other.gameObject.GetComponent<ThrowObject>().Reposit();
                    }
                } else {
                    // Modes other than Study and Free convert any shelf pineapple, with no theme
                    // check, no success report and no hand release.
                    other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                    Destroy(other.gameObject);
                    GetComponent<Collider>().enabled = false;
                    GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/pineapple_on_board") , board_spawn_trans_p.position , board_spawn_trans_p.rotation);
                    GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/Pineapple_on_shelf") , shelf_spawn_trans_p.position , shelf_spawn_trans_p.rotation);
                    On_Shelf_Obj.name = "pineapple_on_shelf(Clone)";
                    On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                }
            }
            else if(other.name.Contains("tomato_on_shelf")){                    
                // Tomatoes follow the same three mode cases. The shelf prefab is already named
                // tomato_on_shelf, so its clone needs no rename to match the check above.
                if(VRConfig.gamemode == VRConfig.Gamemode.Study){
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Tomato){
                        other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                        Destroy(other.gameObject);
                        GetComponent<Collider>().enabled = false;
                        GameMgr.GetInstance().SuccessPlay();
                        GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_board") , board_spawn_trans_t.position , board_spawn_trans_t.rotation);
                        GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_shelf") , shelf_spawn_trans_t.position , shelf_spawn_trans_t.rotation);
                        On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                        On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    }
                }
                else if(VRConfig.gamemode == VRConfig.Gamemode.Free){
                    if(VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom){
                        GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
                    }
                    if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Tomato){
                        other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                        Destroy(other.gameObject);
                        GetComponent<Collider>().enabled = false;
                        GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_board") , board_spawn_trans_t.position , board_spawn_trans_t.rotation);
                        GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_shelf") , shelf_spawn_trans_t.position , shelf_spawn_trans_t.rotation);
                        On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                        On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    } else {
                            GameMgr.GetInstance().Fail_Renew();
                        other.gameObject.GetComponent<ThrowObject>().Reposit();
                    }
                } else {
                    other.gameObject.GetComponent<ThrowObject>().FinishEvent();
                    Destroy(other.gameObject);
                    GetComponent<Collider>().enabled = false;
                    GameObject On_Board_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_board") , board_spawn_trans_t.position , board_spawn_trans_t.rotation);
                    GameObject On_Shelf_Obj = Instantiate(Resources.Load<GameObject>("Thema/tomato_on_shelf") , shelf_spawn_trans_t.position , shelf_spawn_trans_t.rotation);
                    On_Board_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                    On_Shelf_Obj.transform.SetParent(GameObject.Find("Cook").transform);
                }
            }
            // Played for every fruit-tagged entry, including ones in the wrong theme that were
            // ignored or sent back.
            GameMgr.GetInstance().PlayEffect2(SoundEffect.PutFruit);
        }
    }
}
