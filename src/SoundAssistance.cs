/*
 * Plays a one-shot pick-up sound through GameMgr: Pinch for props and ObjectGet for materials,
 * chosen by the type set on the component.
 */
using UnityEngine;

public class SoundAssistance : MonoBehaviour
{
    public enum PropType
    {
        Props,
        Material
    }
    public PropType type = PropType.Props;

    public void OnPickSound()
    {
        switch (type)
        {
            case PropType.Props:
                GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Pinch);
            break;

            case PropType.Material:
                GameMgr.GetInstance().PlayOntShotSound(SoundEffect.ObjectGet);
                break;
        }
    }
}
