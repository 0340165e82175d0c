/*
 * Each time this object is enabled, it asks every play-mode hover toggle in uiBtnPlayMode to
 * redraw itself.
 */
using UnityEngine;

using Valve.VR.InteractionSystem;

public class UI_Setting : MonoBehaviour
{
    [SerializeField]
    private UIElement_Hover_Toggle[] uiBtnPlayMode;

    private void OnEnable()
    {
        DrawUI();
    }

    private void DrawUI()
    {
        for (int i = 0; i < uiBtnPlayMode.Length; ++i)
        {
            uiBtnPlayMode[i].DrawUI();
        }
    }
}
