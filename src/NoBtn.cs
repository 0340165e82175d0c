/*
 * VR button that closes the exit popup. A pick hides the exit popup, shows the pause popup,
 * disables every answer collider and re-enables the exit button collider 0.3 s later. A 0.1 s
 * timer then releases the hand's hover lock and clears bTouch, so picks within that window are
 * ignored.
 */
using Valve.VR.InteractionSystem;
using UnityEngine;
using System.Collections;

public class NoBtn : ThrowObject
{
    [SerializeField]
    private CanvasGroup ExitPop;
    [SerializeField]
    private CanvasGroup PausePop;
    [SerializeField]
    private Collider col_exitbtn;
    [SerializeField]
    private Collider[] col_ans;
    /// <summary>
    /// Hides the base member of the same name; it stays set from the first pick until DelayRun
    /// clears it.
    /// </summary>
    private new bool bTouch;
    private Hand selHand;
    private float fDelay = 0.1f;
    public override void OnPickHand(Hand hand)
    {
        Debug.Log("Call OnPickHand");
        if (!bTouch)
        {
            bTouch = true;
            selHand = hand;
            // Run After delay time 
            Invoke("DelayRun", fDelay);
            ExitPop.alpha = 0;
            PausePop.alpha = 1;
            StartCoroutine(d_close());
            for (int i = 0; i < col_ans.Length; i++)
            {
                col_ans[i].enabled = false;
            }
        }
    }

    IEnumerator d_close()
    {
        yield return new WaitForSeconds(0.3f);
        col_exitbtn.enabled = true;
    }
    private void DelayRun()
    {
        if (selHand != null)
        {
            selHand.HoverUnlock(null);
        }
        selHand = null;
        bTouch = false;
    }
}
