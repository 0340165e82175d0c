/*
 * Ramen theme manager that forwards step calls to its scene objects. It sends hints to entries of
 * objTEvent, bubble and fire effects to the pot, pickup to the second ladle and dragging to the
 * GasEvent, and it finally moves the bowl onto the tray.
 */
using UnityEngine;

public class CookRamen : ThemaMgr {

    [SerializeField] private DropEvent       objPot;
    private const int MAX_THROW_OBJECT_COUNT = 5;
    [SerializeField] private GameObject      objBowl;
    [SerializeField] private Transform       transTray;

    /// <summary>
    /// The Cook_Ramen value is used directly as the objTEvent index. A non-server client in
    /// Classroom play also calls ReleaseSilsup after the hint.
    /// </summary>
    public void ShowEffect(Cook_Ramen obj) {
        objTEvent[(int)obj].OnHint();

        if (!VRConfig.isServer) {
            if (VRConfig.playmode == VRConfig.Playmode.Classroom) {
                objTEvent[(int)obj].ReleaseSilsup();
            }
        }
    }
    public void ShowDualEffect() {
        objTEvent[(int)Cook_Ramen.Cook_Ladle_2].OnHint();
        objTEvent[(int)Cook_Ramen.Cook_Noodles_2].OnHint();

        if (!VRConfig.isServer) {
            if (VRConfig.playmode == VRConfig.Playmode.Classroom) {
                objTEvent[(int)Cook_Ramen.Cook_Ladle_2].ReleaseSilsup();
                objTEvent[(int)Cook_Ramen.Cook_Noodles_2].ReleaseSilsup();
            }
        }
    }

    /// <summary>
    /// objPot is declared as DropEvent, so this call and the next three throw InvalidCastException
    /// unless it holds a DropPotEvent.
    /// </summary>
    public void ShowBubbleEffect() {
        ((DropPotEvent)objPot).OnBubbleEffect();
    }

    public void HideBubbleEffect() {
        ((DropPotEvent)objPot).OnHideBubbleEffect();
    }

    public void ShowFireEffect() {
        ((DropPotEvent)objPot).OnFireEffect();
    }

    public void HideFireEffect() {
        ((DropPotEvent)objPot).OnHideFireEffect();
    }

    public void SetPickup(bool state) {
        ((RamenLadleEvent)objTEvent[(int)Cook_Ramen.Cook_Ladle_2]).SetPickup(state);
    }

    public void OnGetControl() {
        ((GasEvent)objTEvent[(int)Cook_Ramen.Cook_Gas]).SetDrag(true);
    }

    /// <summary>
    /// Runs only if objBowl has a BowlEvent. After RemoveAllComponent_NoColiider the bowl is
    /// parented to the tray with a small forward offset and no rotation, and Result is called only
    /// when the bowl reports success.
    /// </summary>
    public void Server_TrayBowls() {
        BowlEvent bowl = objBowl.GetComponent<BowlEvent>();
        if(bowl != null) {
            GameMgr.GetInstance().PlayEffect2(SoundEffect.Drop);
            bowl.RemoveAllComponent_NoColiider();
            objBowl.transform.SetParent(transTray);
            objBowl.transform.localPosition = Vector3.forward * 0.0051f;
            objBowl.transform.localRotation = Quaternion.identity;

            if (bowl.GetSuccess()) {
                GameMgr.GetInstance().Result();
            }
        }
    }
}
