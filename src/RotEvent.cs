/*
 * Turns a gas knob by following the roll of the holding hand's wrist, then lights or shuts the
 * burner once the knob is let go past a threshold. While the knob is armed and held, Update adds
 * the change in the hand's Z rotation to outAngle. It wraps the result, keeps it within 0–100 and
 * then minAngle–maxAngle, and applies it as the knob's local Y rotation. After release, an angle
 * of 40 or more opens the burner once. On an arming where isFirst is false, an angle below 10
 * closes it once; both actions disarm the knob.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class RotEvent : ThrowObject
{
    Hand hand;
    Collider coll;


    bool isHandAttach, isLeft, isRight, isFirst, isEvent, isOpen, isClose;
    private Vector3 handRot = Vector3.zero;
    private Vector3 gasrange = Vector3.zero;

    [SerializeField]
    float outAngle;
    [SerializeField]
    float minAngle, maxAngle;

    [SerializeField]
    GameObject objEffect2, objFireEffect;
    [SerializeField]
    BubbleEvent objBubbleEffect;
    [SerializeField]
    GameObject objComplete; //완료인지 체크


    public override void Start()
    {
        base.Start();
        coll = GetComponent<Collider>();

        // The knob's current Y angle replaces whatever outAngle was serialized with.
        outAngle = transform.localEulerAngles[1];
    }

    private void Update()
    {
        if(!isEvent)
        {
            return;
        }
        if(hand != null && isHandAttach)
        {
            float angleZ = hand.transform.localRotation.eulerAngles.z;
            // Maps 0–360 to -180..180, so crossing zero reads as a small step rather than a
            // near-full turn.
            angleZ = angleZ > 180 ? angleZ - 360 : angleZ;

            // Positive when the wrist roll decreases; the knob then turns the other way from the
            // hand.
            float nAngle = handRot.z - angleZ;
            if(handRot.z < angleZ)
            {
                isLeft = true;
                isRight = false;
            }
            else
            {
                isRight = true;
                isLeft = false;
            }

            handRot.z =  angleZ;
            nAngle = outAngle + nAngle;
            // Wraps into [0, 360) through a 16-bit angle, where 0.005493164 is 360/65536. For
            // example, -5 becomes -910, which the mask turns into 64626, or about 355°.
            nAngle = 0.005493164f * ((int) (nAngle * (65536 / 360.0f)) & 0xFFFF);

            // An angle wrapped below zero lands above 100; turning left pins it to 0 and turning
            // right pins it to 100.
            if(nAngle > 100)
            {
                if(isLeft)
                {
                    outAngle = 0;
                }
                else if(isRight)
                {
                    outAngle = 100;
                }
            }
            else
            {
                outAngle = nAngle;
            }

            // With minAngle ≤ maxAngle, the branches below leave outAngle equal to clampValue.
            float clampValue = Mathf.Clamp(outAngle, minAngle, maxAngle);

            if(outAngle == minAngle)
            {
                if(clampValue > minAngle)
                    outAngle = clampValue;
            }
            else if(outAngle == maxAngle)
            {
                if(clampValue < maxAngle)
                    outAngle = clampValue;
            }
            else if(clampValue == minAngle)
            {
                outAngle = clampValue;
            }
            else if(clampValue == maxAngle)
            {
                outAngle = clampValue;
            }

            gasrange.y = outAngle;
            transform.localRotation = Quaternion.Euler(gasrange);
        }
        else if(outAngle >= 40f && !isOpen)
        {
            isOpen = true;
            OnSwitch();
        }
        else if(!isFirst && outAngle >= 0 && outAngle < 10 && !isClose)
        {
            isClose = true;
            CloseSwitch();
        }
    }

    public override void OnHint()
    {

        isCurEvent = true;
        objEffect2.SetActive(true);
    }

    public override void HideEffect()
    {
        objEffect2.SetActive(false);
    }

    public void SetEvent(bool state)
    {
        if(state)
        {
            if(!isFirst)
            {
                isFirst = true;
            }
            else
            {
                isFirst = false;
            }
        }
        isEvent = state;
    }

    public void SetDrag(bool state)
    {
        coll.enabled = state;
        SetEvent(state);
    }
    
    /// <summary>
    /// The isEvent guard runs this once per arming. SetDrag(false) disarms the knob without
    /// flipping isFirst.
    /// </summary>
    public void OnSwitch()
    {
        if(!isEvent)
        {
            return;
        }
        objEffect2.SetActive(false);
        isEvent = false;

        GameMgr gmMgr = GameMgr.GetInstance();
        SetDrag(false);
        GasOn();
        gmMgr.SuccessPlay();
    }

    public void CloseSwitch()
    {
        if(!isEvent)
        {
            return;
        }
        objEffect2.SetActive(false);
        isEvent = false;

        GameMgr gmMgr = GameMgr.GetInstance();
        SetDrag(false);
        GasOff();
        gmMgr.SuccessPlay();
    }

    public override void OnPickHand(Hand hand)
    {   
        this.hand = hand;
        isHandAttach = true;

        // Stored in the 0–360 form. On the first Update frame the wrap above absorbs any
        // 360-degree gap to the remapped angle.
        handRot = hand.gameObject.transform.localRotation.eulerAngles;
    }


    public void SetFireEffect(bool state)
    {
        objFireEffect.SetActive(state);
    }

    public void GasOn()
    {
        SetFireEffect(true);
        // Passes the object's own name to GameMgr rather than "Pan" or "Pot".
        GameMgr.GetInstance().GasOn(gameObject.name, objComplete.activeSelf);
    }

    public void GasOff()
    {
        if(objBubbleEffect != null && objBubbleEffect.gameObject.activeSelf)
        {
            objBubbleEffect.HideBubble();
        }
        SetFireEffect(false);
        GameMgr.GetInstance().RepeatEffectOff();
    }

    public override void OnDetachHand(Hand hand)
    {
        this.hand = null;
        isHandAttach = false;
        handRot = Vector3.zero;
    }
}
