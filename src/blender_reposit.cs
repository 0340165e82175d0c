/*
 * Snaps the blender cup back into place when it enters this trigger by sending it
 * ImmediatelyReposit. A half-second cooldown ignores further entries. In the Cook and Client game
 * modes, a client play mode also sends a blender switch message through GameMgr.
 */
using UnityEngine;

public class blender_reposit : MonoBehaviour
{
    private bool isreposit;

    private void OnTriggerEnter(Collider other)
    {
        if (VRConfig.gamemode == (int)VRConfig.GameMode.Cook)
        {
            // isreposit is cleared by Set_Isreposit 0.5 s later, so entries within that window are
            // ignored.
            if (other.gameObject.name.Contains("blender_cup") && !isreposit)
            {
                if (VRConfig.playmode == (int)VRConfig.PlayMode.Client)
                {
                    GameMgr.GetInstance().SendSwitch((int)Define.OBJECT_SWITCH_TYPE.BLENDER, 0);
                }

                // DontRequireReceiver keeps this call silent when the object has no
                // ImmediatelyReposit method.
                other.gameObject.SendMessage("ImmediatelyReposit", SendMessageOptions.DontRequireReceiver);
                isreposit = true;
                Invoke("Set_Isreposit", 0.5f);
            }
        }
        else if (VRConfig.gamemode == (int)VRConfig.GameMode.Client)
        {
            // In Client game mode a server instance ignores the cup entirely.
            if (VRConfig.isServer == true)
                return;

            if (other.gameObject.name.Contains("blender_cup") && !isreposit)
            {
                if (VRConfig.playmode == (int)VRConfig.PlayMode.Client)
                {
                    GameMgr.GetInstance().SendSwitch((int)Define.OBJECT_SWITCH_TYPE.BLENDER, 0);
                }

                other.gameObject.SendMessage("ImmediatelyReposit", SendMessageOptions.DontRequireReceiver);
                isreposit = true;
                Invoke("Set_Isreposit", 0.5f);
            }
        }
        else
        {
            if (other.gameObject.name.Contains("blender_cup") && !isreposit)
            {
                other.gameObject.SendMessage("ImmediatelyReposit", SendMessageOptions.DontRequireReceiver);
                isreposit = true;
                Invoke("Set_Isreposit", 0.5f);
            }
        }
    }

    private void Set_Isreposit()
    {
        isreposit = false;
    }
}
