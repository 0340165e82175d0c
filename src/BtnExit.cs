/*
 * When a hand picks this up, it hides the pause popup and shows the exit popup by setting their
 * alpha values, then enables every answer collider.
 */
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

public class BtnExit : ThrowObject
{

    [SerializeField] CanvasGroup ExitPop;
    [SerializeField] CanvasGroup PausePop;

    [SerializeField] Collider col;
    [SerializeField] Collider[] col_ans;


    public override void OnPickHand(Hand hand)
    {
        PausePop.alpha = 0f;
        ExitPop.alpha = 1f;

        for (int i = 0; i < col_ans.Length; i++)
        {
            col_ans[i].enabled = true;
        }
    }

}
