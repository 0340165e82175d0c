using UnityEngine;
using Valve.VR.InteractionSystem;

public class Touch : MonoBehaviour
{
    /// <summary>
    /// 터치할 때 그 위치에 생기는 이펙트
    /// </summary>
    [SerializeField]
    private GameObject objEffect;
    [SerializeField]
    private Transform tranChild;

    /// <summary>
    /// 버튼 클릭 시, 어떤 동작을 수행합니다.
    /// </summary>
    public void OnButtonDown(Hand fromHand)
    {
        GameMgr.GetInstance().PlayEffect(SoundEffect.Bell);
        ColorSelf(Color.cyan);
        // The pulse length is in microseconds: 1000 is about 1 ms.
        fromHand.TriggerHapticPulse(1000);

        GameObject effect = Instantiate(objEffect, tranChild);
        // Each press makes its own copy, removed after 0.5 s, so rapid presses do not pile up.
        Destroy(effect, 0.5f);
    }

    /// <summary>
    /// 버튼 해제 시, 어떤 동작을 수행합니다.
    /// </summary>
    public void OnButtonUp(Hand fromHand)
    {
        ColorSelf(Color.white);
    }

    private void ColorSelf(Color newColor)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; i++)
        {
            // Using .material gives each renderer its own instance, so other objects sharing the
            // material keep their color.
            renderers[i].material.color = newColor;
        }
    }
}
