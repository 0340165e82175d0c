/*
 * Tray for the juice themes in Study and Free modes. A glass with a GlassCup dropped here is
 * marked as being on the tray, reported in classroom play, scored, stripped of components and
 * snapped to glass_trans. Any other object that enters counts as a fail and is sent back.
 */
using UnityEngine;
using UnityEngine.Events;

public class glass_trigger : MonoBehaviour
{
    GameObject glass;
    [SerializeField]
    public Transform glass_trans;

    void OnTriggerEnter(Collider other)
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Pineapple_Juice || GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Tomato_Juice )
            {
                // The server returns before any check, so the tray logic runs only on clients.
                if (VRConfig.isServer) return;

                if (other.name.Contains("glass"))
                {
                    GlassCup anGlass = other.gameObject.GetComponent<GlassCup>();
                    if (anGlass != null)
                    {
                        anGlass.isTray = true;
                        if(VRConfig.playmode == VRConfig.Playmode.Classroom) GameMgr.GetInstance().SendSwitch(10, 0);
                        // Result follows only when the glass already reports itself complete.
                        if (anGlass.GetComplete()) 
                        {
                            GameMgr.GetInstance().Result();
                        }

                        // In Study, a glass placed during step 2 finishes its event and counts as
                        // a success.
                        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                            if (GameMgr.GetInstance().nCurStepNo == 2)
                            {
                                other.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                                GameMgr.GetInstance().SuccessPlay();
                            }

                        anGlass.RemoveAllComponent_NoColiider();

                        // Parenting the glass and then zeroing its local position and rotation
                        // seats it exactly on glass_trans.
                        anGlass.gameObject.transform.SetParent(glass_trans.transform);
                        anGlass.gameObject.transform.localPosition = Vector3.zero;
                        anGlass.gameObject.transform.localRotation = Quaternion.identity;
                    }
                    
                    // The drop sound plays for any object named "glass", even one without a
                    // GlassCup.
                    GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
                }
                else
                {
                    GameMgr.GetInstance().FailPlay();
                    other.SendMessage("Reposit", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {

        }
        
    }
}
