using Valve.VR.InteractionSystem;
using UnityEngine;

/// <summary>
/// A bell that, when touched, closes the pause UI and returns to the main screen.
/// </summary>
public class CheatBell : ThrowObject
{
    public GameObject uiPause;
    /// <summary>
    /// "new" hides the base bTouch, so ThrowObject's own flag is not changed by this class.
    /// </summary>
    private new bool bTouch;
    private Hand selHand;
    private float fDelay = 0.1f;
    public override void OnPickHand(Hand hand)
    {
        if(!bTouch)
        {
            bTouch = true;
            selHand = hand;
            Invoke("DelayRun", fDelay);
            uiPause.SetActive(false);
            // In the serving game, play is stopped, the result is flagged and the player's life is
            // set to 0 before returning to main.
            if(VRConfig.gamemode == (int)GameMode.STUDY)
            {
                GameMgr.GetInstance().StopBgm();
                VRConfig.isPlay = false;
                GameMgr.GetInstance().isResult = true;
                GameMgr.GetInstance().GetPlayer().CurrentLife = 0;
            }
            GameMgr.GetInstance().ResultToMain();
        }
    }



    /// <summary>
    /// Runs fDelay seconds after a touch. It releases the hover lock and accepts touches again.
    /// </summary>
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
