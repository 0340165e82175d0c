/*
 * Forwards two calls: EarnCoin to the serialized Game_Player's coin text, and PlayEarnCoinSound to
 * the manager's coin sound.
 */
using UnityEngine;

public class CoinReceiver : MonoBehaviour
{
    [SerializeField]
    private Game_Player parent;

    public void EarnCoin()
    {
        parent.EarnCoinText();
    }

    public void PlayEarnCoinSound()
    {
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.GetCoin);
    }
}
