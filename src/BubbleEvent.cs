/*
 * Switches a pot's steam and bubble effects on and off. objEffect must hold the steam effect at
 * index 0 and the bubble effect at index 1, matching BubbleState. Init and ShowDualEffect act on
 * every entry.
 */
using UnityEngine;

public class BubbleEvent : MonoBehaviour
{
    /// <summary>
    /// These values are used directly as indices into objEffect.
    /// </summary>
    private enum BubbleState
    {
        Steam = 0,
        Bubble
    };

    [SerializeField]
    GameObject[] objEffect;

    public void Init()
    {
        for(int i = 0; i < objEffect.Length; i++)
        {
            objEffect[i].SetActive(false);
        }
    }

    public void HideBubble()
    {
        objEffect[(int)BubbleState.Bubble].SetActive(false);
    }

    public void HideSteam()
    {
        objEffect[(int)BubbleState.Steam].SetActive(false);
    }

    public void ShowDualEffect()
    {
        for(int i = 0; i < objEffect.Length; i++)
        {
            objEffect[i].SetActive(true);
        }
    }

    public void ShowBubble()
    {
        objEffect[(int)BubbleState.Bubble].SetActive(true);
    }

    public void ShowSteam()
    {
        objEffect[(int)BubbleState.Steam].SetActive(true);
    }
}
