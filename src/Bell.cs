using UnityEngine;
using Valve.VR.InteractionSystem;

/// <summary>
/// Serving bell for one delivery slot. Ringing it during play calls the customer for slot nIndex.
/// </summary>
public class Bell : ThrowObject
{
    public int nIndex;

    [SerializeField]
    private GameObject objParticle;

    [SerializeField]
    private Transform tranChild;

    [SerializeField]
    private Game_Player gamePlayer;

    public MeshRenderer meshRender;

    /// <summary>
    /// Set while the bell is held, so a second hand taking it rings nothing; reset when it is let
    /// go of, and on disable so the bell can be rung again after it is reactivated.
    /// </summary>
    private bool isTouch;

    private void OnDisable()
    {
        isTouch = false;
    }

    /// <summary>
    /// 종을 손에 올렸을 시 이벤트
    /// </summary>
    /// <param name="hand">오른손 or 왼손</param>
    public override void OnPickHand(Valve.VR.InteractionSystem.Hand hand)
    {
        if (!isTouch)
        {
            GameMgr.GetInstance().PlayEffect(SoundEffect.Bell);   // 벨 소리

            // Haptic Pulse
            hand.TriggerHapticPulse(1000);

            // 워밍업 or 게임 시작
            if (VRConfig.isPlay && !isTouch)
            {
                // 고객 부르는 파티클
                GameObject particle = Instantiate(objParticle, tranChild);
                Destroy(particle, 0.5f);

                gamePlayer.Delivery(nIndex);
            }
            isTouch = true;
        }
    }

    public override void OnDetachHand(Valve.VR.InteractionSystem.Hand hand)
    {
        isTouch = false;
        base.OnDetachHand(hand);
    }

    public override void OnHover()
    {
        if (!isTouch)
            base.OnHover();
    }
}
