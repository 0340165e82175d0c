/*
 * A pineapple that is cut piece by piece with a knife. Each knife touch spawns a short effect and
 * sound, then 0.3 seconds later frees the next child piece so it can be grabbed and thrown, and
 * reports the cut to the PineappleManager on "Pre_Pineapple". The isCollision flag blocks further
 * cuts until that delayed split has run.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class Pineapple : ThrowObject
{
    public GameObject[] objChild; // 조각 만든거 순서대로 담기

    [SerializeField]
    private GameObject knife_effect;
    PineappleManager pineapple_manager;
    public Transform effect_pos;
    private int slice_count = 0;    // 몇번 잘랐는지 체크

    public override void Start()
    {
        base.Start();
        // The manager is looked up by name once, so an object named "Pre_Pineapple" carrying a
        // PineappleManager must exist when Start runs.
        pineapple_manager = GameObject.Find("Pre_Pineapple").GetComponent<PineappleManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isCollision)
        {
            if (other.name.Contains("knife"))
            {
                // Set here and cleared only at the end of Devide_Object, so a knife still inside
                // the trigger during the 0.3 second delay cannot queue a second cut.
                isCollision = true;
                var spawn_effect = Instantiate(knife_effect, effect_pos);
                Destroy(spawn_effect, 0.5f);
                GameMgr.GetInstance().PlayEffect(SoundEffect.Knife);
                Invoke("Devide_Object", 0.3f);
            }
        }
    }

    /// <summary>
    /// Each call frees objChild[slice_count] by making it dynamic, throwable and interactable. On
    /// the fifth call slice_count reaches 5 and objChild[5] is freed as well, so five cuts release
    /// six pieces and the array needs at least six entries.
    /// </summary>
    void Devide_Object()
    {
        if (VRConfig.gamemode != VRConfig.Gamemode.Free)
        {
            objChild[slice_count].GetComponent<Rigidbody>().isKinematic = false;
            objChild[slice_count].GetComponent<Throwable>().attachmentFlags =
                Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
            objChild[slice_count].GetComponent<Interactable>().enabled = true;

            slice_count++; // 다음 물체가 자동으로 분리될 수 있게 변수 보내
            if (slice_count >= 5)
            {
                objChild[slice_count].GetComponent<Rigidbody>().isKinematic = false;
                objChild[slice_count].GetComponent<Throwable>().attachmentFlags =
                    Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                objChild[slice_count].GetComponent<Interactable>().enabled = true;

                if (VRConfig.gamemode != VRConfig.Gamemode.Free)
                {
                    // Outside Free mode, hints on the pieces come on six seconds after the last
                    // cut.
                    Invoke("Effect_On", 6.0f);
                }
                // With every piece loose, the pineapple's own collider is switched off and its
                // body frozen, so the knife no longer hits it.
                Collider col = GetComponent<Collider>();
                Rigidbody rig = GetComponent<Rigidbody>();
                col.enabled = false;
                rig.isKinematic = true;
            }
        }
        else
        {
            objChild[slice_count].GetComponent<Rigidbody>().isKinematic = false;
            objChild[slice_count].GetComponent<Throwable>().attachmentFlags =
                Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
            objChild[slice_count].GetComponent<Interactable>().enabled = true;

            slice_count++; // 다음 물체가 자동으로 분리될 수 있게 변수 보내
            if (slice_count >= 5)
            {
                objChild[slice_count].GetComponent<Rigidbody>().isKinematic = false;
                objChild[slice_count].GetComponent<Throwable>().attachmentFlags =
                    Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                objChild[slice_count].GetComponent<Interactable>().enabled = true;

                Collider col = GetComponent<Collider>();
                Rigidbody rig = GetComponent<Rigidbody>();
                col.enabled = false;
                rig.isKinematic = true;
            }
        }
        
        isCollision = false;
        pineapple_manager.OnSlice();
    }

    /// <summary>
    /// Sends OnHint to every piece still present. Test mode skips this step, and destroyed pieces
    /// compare equal to null and are passed over.
    /// </summary>
    void Effect_On()
    {
        if (VRConfig.gamemode != VRConfig.Gamemode.Test)
        {
            foreach (var item in objChild)
            {
                if (item != null)
                {
                    item.SendMessage("OnHint");
                }
            }
        }
    }
}
