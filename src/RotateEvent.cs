/*
 * Arms a knob turned through SteamVR's CircularDrive and counts reaching an end stop as a
 * successful step. SetDrag enables the collider and the drive together with arming. The first
 * arming calls OnSwitch at the drive's maximum angle, and later armings call CloseSwitch at its
 * minimum. Either handler disarms the knob and reports success once.
 */
using UnityEngine;
using UnityEngine.Events;
using Valve.VR.InteractionSystem;

public class RotateEvent : ThrowObject
{
    bool isEvent, isFirst;
    CircularDrive cirularDriver;
    Collider coll;
    /// <summary>
    /// The event handed to the drive; later armings replace it rather than reuse it.
    /// </summary>
    private UnityEvent uevent = new UnityEvent();

    [SerializeField]
    GameObject objEffect2;

    public override void Start()
    {
        base.Start();
        coll = GetComponent<Collider>();
        // Cached in Start, so SetDrag and SetEvent must not run before Start.
        cirularDriver = GetComponent<CircularDrive>();
    }

    public override void OnHint()
    {
        objEffect2.SetActive(true);
    }

    public override void HideEffect()
    {
        objEffect2.SetActive(false);
    }

    public void SetEvent(bool state)
    {
        isEvent = state;
        // The first arm wires OnSwitch to onMaxAngle. Each later arm clears that listener and wires
        // CloseSwitch on a new UnityEvent to onMinAngle, so onMaxAngle then fires nothing.
        if(state)
        {
            if(!isFirst)
            {
                isFirst = true;
                uevent.AddListener(OnSwitch);
                cirularDriver.onMaxAngle = uevent;
            }
            else
            {
                uevent.RemoveAllListeners();
                uevent = new UnityEvent();
                uevent.AddListener(CloseSwitch);
                cirularDriver.onMinAngle = uevent;
            }
        }
    }

    public void SetDrag(bool state)
    {
        coll.enabled = state;
        cirularDriver.enabled = state;
        SetEvent(state);
    }

    /// <summary>
    /// The isEvent check makes any end-stop events after the first do nothing.
    /// </summary>
    public void OnSwitch()
    {
        if(!isEvent)
        {
            return;
        }
        objEffect.SetActive(false);
        isEvent = false;

        GameMgr gmMgr = GameMgr.GetInstance();
        SetDrag(false);
        gmMgr.SuccessPlay();
    }

    public void CloseSwitch()
    {
        if(!isEvent)
        {
            return;
        }
        objEffect.SetActive(false);
        isEvent = false;

        GameMgr gmMgr = GameMgr.GetInstance();
        SetDrag(false);
        gmMgr.SuccessPlay();
    }
}
