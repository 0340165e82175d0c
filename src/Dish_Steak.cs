/*
 * Shows a single steak model chosen by index and, optionally, the garnish on top.
 */
using UnityEngine;

public class Dish_Steak : MonoBehaviour {
    [SerializeField] private GameObject[] objSteaks;
    [SerializeField] private GameObject   objDecoration;

    private void Init() {
        for(int i = 0; i < objSteaks.Length; i++) {
            objSteaks[i].SetActive(false);
        }
        objDecoration.SetActive(false);
    }

    public void DrawSteak(int state) {
        // Init also hides the garnish, so SetDecoration must follow the last DrawSteak.
        Init();
        objSteaks[state].SetActive(true);
    }

    public void SetDecoration() {
        objDecoration.SetActive(true);
    }
}
