/*
 * Looks up an optional child named "Effect" at Start and shows or hides it on request. Without
 * that child, or before Start has run, every call does nothing.
 */
using UnityEngine;

public class Group_Eggs : MonoBehaviour {
    private GameObject objEffect;

    private void Start() {
        Transform trans = gameObject.transform.Find("Effect");
        if (trans != null) {
            objEffect = trans.gameObject;
        }
        else {
            objEffect = null;
        }
    }

    public void HideEffect() {
        SetEffect(false);
    }

    public void ShowEffect() {
        SetEffect(true);
    }

    public void SetEffect(bool state) {
        if (objEffect == null) {
            return;
        }
        objEffect.SetActive(state);
    }
}
