/*
 * Shows the star result by choosing an animation clip for the star count and revealing the star
 * object; GetActivity reports whether the star object is shown.
 */
using UnityEngine;

public class GameResult : MonoBehaviour
{
    [SerializeField]
    private GameObject objEffect;
    [SerializeField]
    private GameObject objStar;

    [SerializeField]
    private AnimationClip[] arrAniClip;
    [SerializeField]
    private Animation anim;

    public void ShowResult(int star)
    {
        // Counts below 1 are raised to 1, so the index is never negative; for example, star 0 uses
        // arrAniClip[0].
        if (star - 1 < 0)
        {
            star = 1;
        }
        anim.clip = arrAniClip[star - 1];
        objStar.SetActive(true);
    }

    public bool GetActivity() { return objStar.activeSelf;}
}
