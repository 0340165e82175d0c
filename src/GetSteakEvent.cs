/*
 * Marks where the tongs pick up a steak. During the steak theme at step number 5, held tongs whose
 * CheckEvent accepts this object's name cause the steak model here to be deactivated.
 */
using UnityEngine;

public class GetSteakEvent : DropEvent
{
    [SerializeField]
    private GameObject objSteak;

    private const int MAX_RESPAWN_TIME = 3;

    private float curTime;
    
    public override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameMgr.GetInstance().nCurThemaNo != (int)ThemaInfo.Cook_Steak)
        {
            return;
        }

        if (objSteak.activeSelf)
        {
            if (GameMgr.GetInstance().nCurStepNo != 5)
            {
                return;
            }

            // CheckEvent matches names exactly. This object's name must therefore equal a case
            // StickEvent handles, such as "Steak" in its idle state.
            if (other.name.Contains("Tongs"))
            {
                StickEvent tongs = other.gameObject.GetComponent<StickEvent>();
                if (tongs.IsAttachedObject() && tongs.CheckEvent(gameObject.name))
                {
                    objSteak.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 리스폰 시키십시오
    /// </summary>
    public void CallRespwan()
    {
        // Stores MAX_RESPAWN_TIME in curTime, then hides the hint effect and the steak model.
        curTime = MAX_RESPAWN_TIME;
        HideEffect();
        objSteak.SetActive(false);
    }
}
