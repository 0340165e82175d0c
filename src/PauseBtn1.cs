/*
 * Toggles the pause UI when a VR hand picks this button. Hiding the UI blocks further picks for
 * 0.1 s and then unlocks the hand's hover. Showing the UI resets bTouch immediately and sets no
 * timer.
 */
using Valve.VR.InteractionSystem;
using UnityEngine;

public class PauseBtn1 : ThrowObject
{
    public GameObject uiPause;
    private new bool bTouch;
    private Hand selHand;
    private float fDelay = 0.1f;
    public override void OnPickHand(Hand hand)
    {
        Debug.Log("Call OnPickHand");
        if(!bTouch)
        {
            bTouch = true;
            if (uiPause.activeSelf)
            {
                selHand = hand;
                // DelayRun runs after fDelay seconds and frees selHand.
                Invoke("DelayRun", fDelay);
                uiPause.SetActive(false);
            }
            else
            {
                bTouch = false;
                uiPause.SetActive(true);
            }
            Debug.Log("Call OnPickHand");
        }
    }

    private void DelayRun()
    {
        if(selHand != null)
        {
            selHand.HoverUnlock(null);
        }
        selHand = null;
        bTouch = false;
    }
}
