using UnityEngine;

/// <summary>
/// The cook on "Woman_Set" who narrates the lesson: she talks while a step's narration plays and
/// reacts to each outcome (StartAction: 1 success, 0 fail).
/// </summary>
public class Woman : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    public void StartTalking()
    {
        anim.SetBool("talk", true);
    }

    public void StopTalking()
    {
        anim.SetBool("talk", false);
    }

    public void StartAction(int type)
    {
        anim.SetInteger("action", type == 1 ? 1 : 2);
    }
}
