/*
 * Ladle prop whose filled state is whether objContents is active: the pot fills it through
 * InThePotEvent and a bowl empties it through IsInTheBowlEvent. SetPickup locks or frees it for
 * grabbing. After the first transfer into a bowl, isMoveComplete stops further hint and next
 * effects.
 */
using Valve.VR.InteractionSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RamenLadleEvent : ThrowObject {

    private Collider    coll;
    private const int   MAX_EVENT_COUNT = 3;
    /// <summary>
    /// Counts bowl transfers in Study mode only; the third calls FinishEvent and any later one is
    /// refused.
    /// </summary>
    private int         nEventCount;
    [SerializeField] private GameObject objContents;
    [SerializeField]private  GameObject objNextEffect2;
    private bool              isMoveComplete;

    public override void Start() {
        base.Start();
        coll = GetComponent<Collider>();
    }

    public override void OnHint() {
        if (isMoveComplete) {
            return;
        }
        base.OnHint();
    }

    public override void NextEffect() {
        Debug.Log("nexteffect : " + isMoveComplete);
        if (isMoveComplete) {
            return;
        }
        base.NextEffect();
    }

    public void SetPickup(bool state) {
        coll.enabled = state;
        if (state) {
            // Freeing the ladle restores grab behaviour and physics and shows the contents, so it
            // starts out full.
            throwable.attachmentFlags = Hand.AttachmentFlags.SnapOnAttach
                                      | Hand.AttachmentFlags.ParentToHand
                                      | Hand.AttachmentFlags.VelocityMovement
                                      | Hand.AttachmentFlags.TurnOnKinematic;
            rigid.isKinematic = false;
            rigid.useGravity = true;
            objContents.SetActive(true);
        }
        else {
            // Locked: no attachment flags, kinematic, and its collider is off.
            throwable.attachmentFlags = 0;
            rigid.isKinematic = true;
        }
    }
    public void InThePotEvent() {
        // The server fills the ladle whether or not it is held; a client fills it only while
        // isAttach is set.
        if (VRConfig.isServer)
        {
            if (!objContents.activeSelf)
            {
                objContents.SetActive(true);
            }
            return;
        }
        if (!isAttach) {
            return;
        }
        if (!objContents.activeSelf) {
            objContents.SetActive(true);
        }
    }

    public bool IsInTheBowlEvent() {
        // Same holding rule as InThePotEvent: an empty ladle, or on a client a ladle that is not
        // held, transfers nothing.
        if (VRConfig.isServer)
        {
            if (!objContents.activeSelf)
            {
                return false;
            }
        }
        else
        {
            if (!isAttach)
            {
                return false;
            }
            if (!objContents.activeSelf)
            {
                return false;
            }
        }

        if (VRConfig.gamemode == VRConfig.Gamemode.Study) {
            // For example, calls one to three each empty the ladle, and the third also calls
            // FinishEvent. A fourth call returns false and leaves the contents shown.
            if (nEventCount >= MAX_EVENT_COUNT) {
                return false;
            }
            nEventCount++;
            if (nEventCount == MAX_EVENT_COUNT) {
                FinishEvent();               
            }
            objContents.SetActive(false);
            isMoveComplete = true;
            return true;
        }
        else if(VRConfig.gamemode >= 1) {
            objContents.SetActive(false);
            isMoveComplete = true;
            return true;
        }
        // Modes below 1 other than Study never transfer.
        return false;
    }

    public bool GetInTheContents() {
        return objContents.activeSelf;
    }

    public void NextEffect_Bowl() {
        if (isMoveComplete) {
            return;
        }

        isNext = true;
        HideEffect();
        if (objNextEffect2 != null) {
            objNextEffect2.SetActive(true);
        }
    }

    public override void Reposit() {

        if(VRConfig.gamemode == VRConfig.Gamemode.Study) {
            base.Reposit();
        }
        else {
            // Outside Study the contents are cleared before the ladle is returned; in Study they
            // are kept.
            if (objContents.activeSelf) {
                objContents.SetActive(false);
            }
            base.Reposit();
        }
        
    }

    IEnumerator PlayRestart() {
        GameMgr.GetInstance().Fail();
        yield return new WaitForSeconds(2.0f);
        // Destroy takes effect at the end of the frame, so the isReposit assignment and
        // RestartThema still run after it.
        if (gameObject != null) {
            Destroy(gameObject);
            isReposit = false;
        }
        GameMgr.GetInstance().RestartThema();
    }
}
