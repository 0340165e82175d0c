/*
 * Trigger zone where a bowl that is ready becomes the finished ramen prop. Study mode needs a bowl
 * with contents and reports StudyResult, while Free mode needs a bowl reporting success and calls
 * Result. Collisions do nothing; only trigger entries act.
 */
using UnityEngine;

public class DropBowlEvent : DropEvent {
    [SerializeField] private GameObject objRamen;
    /// <summary>
    /// Instance ID of the last object handled in Free mode. A repeat entry by that object is
    /// ignored until a different object enters.
    /// </summary>
    private int   nCheckID    = -1;

    /// <summary>
    /// Empty override, so the base DropEvent collision handling does not run for this zone.
    /// </summary>
    public override void OnCollisionEnter(Collision collision) {
    }

    /// <summary>
    /// Mode 0 swaps a filled bowl for the ramen prop; mode 2 does the same on the client only and
    /// penalises any prop that is not a bowl.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        Debug.Log("trigger other name : " + other.gameObject.name);
        if (VRConfig.gamemode == VRConfig.Gamemode.Study) {
            if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Ramen) {
                return;
            }
            if (other.gameObject.name.Contains("Bowl")) {
                BowlEvent bowl = other.gameObject.GetComponent<BowlEvent>();
                if (bowl.GetInTheContents()) {
                    // The ramen prop must still be hidden, so a second bowl cannot trigger
                    // StudyResult again.
                    if (!objRamen.activeSelf) {
                        Destroy(other.gameObject);
                        HideEffect();
                        objRamen.SetActive(true);
                        GameMgr.GetInstance().StudyResult();
                    }
                }
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free) {
            if(GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Ramen) {
                if (VRConfig.isServer) {
                    return;
                }
                if(nCheckID == other.gameObject.GetInstanceID()) {
                    return;
                }
                // Recorded before the bowl checks, so a bowl that fails and re-enters is also
                // ignored until something else enters.
                nCheckID = other.gameObject.GetInstanceID();
                if (other.gameObject.name.Contains("Bowl")) {
                    BowlEvent bowl = other.gameObject.GetComponent<BowlEvent>();
                    if (bowl.GetSuccess())
                    {
                        if (!VRConfig.isServer)
                        {
                            if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                            {
                                GameMgr.GetInstance().SendSwitch((int)RecvProtocol.Protocol_Server_HandObject, 0);
                            }
                        }
                        Destroy(other.gameObject);
                        HideEffect();
                        objRamen.SetActive(true);
                        GameMgr.GetInstance().Result();
                    }
                    else {
                        // An unsuccessful bowl stays in place with only isTrigger set.
                        bowl.isTrigger = true;
                    }
                }
                else {
                    // Any other prop dropped here counts as a failure and is sent back; a hand or
                    // any other collider without ThrowObject is ignored.
                    ThrowObject prop = other.gameObject.GetComponent<ThrowObject>();
                    if (prop != null) {
                        GameMgr.GetInstance().Fail_Renew();
                        prop.Reposit();
                    }
                }
            }
        }
    }
}
