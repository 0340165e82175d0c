/*
 * Toggles the pause UI when a VR hand picks this button. Closing the UI sets a 0.1 s lockout that
 * ends by releasing the hand's hover lock. Opening it clears bTouch at once, so no lockout
 * applies.
 */
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

public class PauseBtn : ThrowObject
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
            if(uiPause.activeSelf)
            {
                selHand = hand;
                Invoke("DelayRun", fDelay);
                uiPause.SetActive(false);
            }  
            else
            {
                // Clearing the flag here means the next pick can close the UI right away.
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
