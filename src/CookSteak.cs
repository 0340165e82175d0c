/*
 * Steak theme manager that forwards step calls to the drop targets, the plated dish, the GasEvent
 * and the tongs. objDrop is indexed by a Cook_Steak value minus 7, so the value 7 maps to
 * objDrop[0].
 */
using UnityEngine;

public class CookSteak  : ThemaMgr {

    [SerializeField] private DropEvent[]      objDrop;
    [SerializeField] private Dish_Steak       dish_steak;

    private const int  MAX_THROW_OBJECT_COUNT = 7;

    /// <summary>
    /// Only Cook_Steak values from 7 upward map into objDrop; for example, 8 selects objDrop[1].
    /// </summary>
    public void ShowSilhouette(Cook_Steak obj) {
        objDrop[(int)obj - 7].OnHint();
    }

    public void PanHideEffect() {
        objDrop[(int)Cook_Steak.Cook_Drag2 - 7].HideEffect();
    }

    public void DrawSteak(int state) {
        dish_steak.DrawSteak(state);
    }

    public void SetDecoration() {
        dish_steak.SetDecoration();
    }

    public void OnGetControl() {
        ((GasEvent)objTEvent[(int)Cook_Steak.Cook_Gas]).SetDrag(true);
    }

    public void OnGetControl_Tongs() {
        ((StickEvent)objTEvent[(int)Cook_Steak.Cook_Tongs]).OnGetControl();
    }

    public void ShowSmokeEffect() {
        ((DropSteak2Event)objDrop[(int)Cook_Steak.Cook_Drag2 - 7]).SetSmokeEffect(true);
    }

    public void ShowSmokeEffect_Interval(float timer) {
        // Invoke finds the method by name, so renaming ShowSmokeEffect makes the delayed call
        // fail.
        Invoke("ShowSmokeEffect", timer);
    }

    public void DrawGauge() {
        ((DropSteak2Event)objDrop[(int)Cook_Steak.Cook_Drag2 - 7]).DrawGauge();
    }

    public void SetPickup(bool state) {
        ((DropSteak2Event)objDrop[(int)Cook_Steak.Cook_Drag2 - 7]).SetPickup(state);
    }
}
