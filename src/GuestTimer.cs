/*
 * Drives a guest's countdown display. On enable, the fill image takes the material returned by the
 * guest's GetMakeHpBar and its "_Progress" value is set to full. SetText then updates the number
 * and the fill on each call, and disabling the object resets both.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuestTimer : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Image imgFill;

    public void SetText(float value, float limitTime)
    {
        // Mathf.Round gives whole seconds, so 12.6 shows as "13".
        text.text = Mathf.Round(limitTime).ToString();
        imgFill.material.SetFloat("_Progress", value);
    }

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        imgFill.material = GameMgr.GetInstance().GetGuest().GetMakeHpBar();
        imgFill.material.SetFloat("_Progress", 1f);
    }

    void OnDisable()
    {
        imgFill.material.SetFloat("_Progress", 1f);
        text.text = string.Empty;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
