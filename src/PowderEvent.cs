/*
 * Shows a powder particle and a looping spread sound while this object points at the floor. Each
 * frame a ray along its forward axis tests layer 9 only. is_spread makes the sound start and stop
 * once per change, not every frame.
 */
using UnityEngine;

public class PowderEvent : ThrowObject
{
    RaycastHit hit;
    bool is_spread;
    [SerializeField]
    GameObject objParticle;

    void Update()
    {
        // 1 << 9 equals 512, a mask that selects layer 9 alone.
        int layerMask = 1 << 9;
        bool isCollision = Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, layerMask);
        if(isCollision)
        {
            string curHit = hit.transform.name;
            // A hit on any other layer-9 object changes nothing, so the particle and sound keep
            // their last state.
            if(curHit.Contains("floor_base"))
            {
                objParticle.SetActive(true);
                if(!is_spread)
                {
                    GameMgr.GetInstance().RepeatEffectOn3(SoundEffect.Spread);
                    is_spread = true;
                }
            }
        }
        else
        {
            objParticle.SetActive(false);

            if(is_spread)
            {
                GameMgr.GetInstance().RepeatEffectOff3();
                is_spread = false;
            }
        }
    }
}
