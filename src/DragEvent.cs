/*
 * A CircularDrive-driven object whose dragging can be switched on and off. While the event flag is
 * set, CheckEvent reports success to GameMgr once, stops the hint coroutine, hides the effect and
 * disables dragging. The "wave_open" clip can be replayed from its start after 4 seconds through
 * OnEffect, or after a given delay.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class DragEvent : ThrowObject
{
    private Animation animation;
    private Collider coll;
    private CircularDrive cirularDriver;

    private bool isEvent;

    public DragEvent() : base()
    {
    }

    public override void Start()
    {
        base.Start();

        animation = GetComponent<Animation>();
        coll = GetComponent<Collider>();
        cirularDriver = GetComponent<CircularDrive>();
    }

    public override void OnHint()
    {
        objEffect.SetActive(true);
    }

    public void SetEvent(bool state)
    {
        isEvent = state;
    }

    public void SetDrag(bool state)
    {
        coll.enabled = state;
        cirularDriver.enabled = state;
        SetEvent(state);
    }

    public void OnEffect()
    {
        Invoke("PlayAnimation", 4.0f);
    }

    public void PlayAnimation()
    {
        // Stopping and rewinding to time 0 makes each call restart the clip rather than continue a
        // play already running.
        animation.Stop();
        animation["wave_open"].time = 0;
        animation.Play();
    }

    public void PlayAnimation(float time)
    {
        Invoke("PlayAnimation", time);
    }

    public void CheckEvent()
    {
        // Clearing isEvent below makes later calls return here, so success is reported only once
        // per SetEvent(true).
        if (!isEvent) return;

        if (cHint != null)
        {
            StopCoroutine(cHint);
            cHint = null;
        }

        objEffect.SetActive(false);
        isEvent = false;
        GameMgr gameMgr = GameMgr.GetInstance();

        SetDrag(false);
        gameMgr.SuccessPlay();
    }

    public void OnOpenFaucet()
    {
    }

    public void OnCloseFaucet()
    {
    }
}
