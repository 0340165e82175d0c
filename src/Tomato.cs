/*
 * Tomato that a knife slices in two steps. A trigger hit from an object whose name contains knife
 * spawns a short effect, plays a sound and calls Devide_Object 0.3 s later. Devide_Object hides
 * the whole tomato, shows or frees its child pieces, re-arms the trigger and reports the slice to
 * the TomatoManager. In Study mode, pieces start their hint 3 s after the second slice.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class Tomato : ThrowObject
{
    [SerializeField]
    public bool isParent;
    /// <summary>
    /// Pieces the tomato splits into. Indexes 0 to 2 are used, so the array needs at least three
    /// entries.
    /// </summary>
    public GameObject[] objChild;
    [SerializeField]
    private GameObject knife_effect;
    private TomatoManager tomato_manager;
    public Transform effect_pos;
    /// <summary>
    /// Raised only by the first slice and left at 1 afterwards, so every later slice runs the
    /// second-slice branch again.
    /// </summary>
    private int slice_count;

    public override void Start()
    {
        base.Start();
        // The scene must contain an object named Pre_Tomato that has a TomatoManager; otherwise
        // Find returns null and this line throws.
        tomato_manager = GameObject.Find("Pre_Tomato").GetComponent<TomatoManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // On a classroom server the knife hit is not handled here; only a non-server classroom
        // instance sends the divide message below.
        if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom) return;
        // isCollision stays set from the hit until Devide_Object clears it, so one knife contact
        // gives one slice.
        if (!isCollision && other.name.Contains("knife"))
        {
            isCollision = true;
            // The effect is parented to effect_pos and destroyed after 0.5 s.
            GameObject effect = GameObject.Instantiate(knife_effect, effect_pos);
            Destroy(effect, 0.5f);
            
            GameMgr.GetInstance().PlayEffect(SoundEffect.Knife);
            // The slice happens 0.3 s after the hit, and further hits are blocked until it does.
            Invoke("Devide_Object", 0.3f);
            if (!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                GameMgr.GetInstance().SendDivide(1);
        }
    }

    private void Devide_Object()
    {
        // The whole tomato's mesh is hidden on every slice, and the pieces in objChild take its
        // place.
        GetComponent<MeshRenderer>().enabled = false;
        switch (slice_count)
        {
            // First slice: all three pieces become visible, and piece 0 gets physics and hand
            // attachment so it can be grabbed. Pieces 1 and 2 remain kinematic. Both modes do the
            // same thing here.
            case 0:
                if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                {
                    objChild[0].GetComponent<MeshRenderer>().enabled = true;
                    objChild[0].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[0].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[0].GetComponent<Interactable>().enabled = true;
                    objChild[1].GetComponent<MeshRenderer>().enabled = true;
                    objChild[2].GetComponent<MeshRenderer>().enabled = true;
                }
                else
                {
                    objChild[0].GetComponent<MeshRenderer>().enabled = true;
                    objChild[0].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[0].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[0].GetComponent<Interactable>().enabled = true;
                    objChild[1].GetComponent<MeshRenderer>().enabled = true;
                    objChild[2].GetComponent<MeshRenderer>().enabled = true;
                }
                slice_count++;
                break;
            // Second slice: pieces 1 and 2 get physics and become grabbable. Outside Study mode
            // the tomato's own colliders are also switched off and its rigidbody is made
            // kinematic, so the hidden body no longer collides or falls.
            case 1:
                if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                {
                    objChild[1].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[1].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[1].GetComponent<Interactable>().enabled = true;
                    objChild[2].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[2].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[2].GetComponent<Interactable>().enabled = true;
                }
                else
                {
                    objChild[1].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[1].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[1].GetComponent<Interactable>().enabled = true;
                    objChild[2].GetComponent<Rigidbody>().isKinematic = false;
                    objChild[2].GetComponent<Throwable>().attachmentFlags = Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.VelocityMovement;
                    objChild[2].GetComponent<Interactable>().enabled = true;
                    Collider[] cols = GetComponents<Collider>();
                    Rigidbody rb = GetComponent<Rigidbody>();
                    foreach (Collider col in cols)
                        col.enabled = false;
                    rb.isKinematic = true;
                }
                if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                    Invoke("Effect_On", 3f);
                break;
            default:
                break;
        }
        // Re-arms the knife trigger and lets the manager count this slice toward its goal.
        isCollision = false;
        tomato_manager.OnSlice();
    }

    private void Effect_On()
    {
        // Each non-null piece must have a cutted_tomato component.
        if (VRConfig.gamemode != VRConfig.Gamemode.Test)
            foreach (var obj in objChild)
                if (obj != null)
                    obj.GetComponent<cutted_tomato>().OnHint();
    }
}
