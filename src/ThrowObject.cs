/*
 * Makes a grabbable VR object track whether a hand holds it, report pickups and releases to
 * GameMgr, and show hint, hover and next effects found among child objects named Effect,
 * HoverEffect and HoldCollider. Start must run first, because it caches the Interactable,
 * Rigidbody and Throwable, records the starting pose and creates the dictionary the Silsup methods
 * use. OnPickHand and OnDetachHand set the shared isAttach and curHand state that the hint
 * coroutine, reposit routines and subclasses read. The Remove methods strip physics and grab
 * components in different amounts, while SetSilsup and ReleaseSilsup remove and rebuild the
 * Throwable with its saved flags.
 */
using Obi;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR.InteractionSystem;


public class ThrowObject : MonoBehaviour
{
    protected bool isSuccess = false;   // 성공 상태
    public bool isDelivery = false;     // 일반적으로 잡혔는지 체크

    [SerializeField]
    private bool isSilsup = false;      // 실습 모드 여부

    protected bool isAttach = false;    // 어태치 상태 체크
    protected bool isCollision = false; // 충돌 상태 체크

    [HideInInspector]
    public int nFoodNum = -1;           // 식기상에 놓을 때 어떤 타입의 음식인지

    protected Vector3 oldPosition;      // 초기 위치
    protected Quaternion oldRotation;   // 방향
    protected Interactable interactable;// Inter 컴포넌트 캐싱


    protected Rigidbody rigid;          // Rigidbody 캐싱
    protected Throwable throwable;      // 던질수 있는 컴포넌트 저장
    protected Collider coll_new;        // Collider 캐싱

    protected GameObject objEffect;         // First 이펙트
    private GameObject objHoverEffect;      // Hover 이펙트
    protected Coroutine cHint;            // 힌트 코루틴 캐싱

    protected bool isHover = false;       // Hover 상태 체크
    private bool isMove = false;        // 이동 상태 체크

    [SerializeField]
    protected GameObject objNextEffect;        // Next 이펙트
    public bool isGameNextEffect = false; // 튜토리얼 Next 이펙트
    public GameObject objGameNextEffect;  // 튜토리얼 Next 오브젝트
    protected bool isNext = false;        // Next 이펙트 상태 체크
    protected bool isCurEvent = false;    // 이벤트 진행 상태 체크
    private Hand curHand = null;        // 현재 잡은 손 상태

    protected bool isReposit = false;
    protected GameObject objHoldColl;

    /// <summary>
    /// Keyed by the object's name, so objects that share a name share an entry; only the first
    /// flags saved for a name are kept.
    /// </summary>
    private Dictionary<string, Hand.AttachmentFlags> attachHash; // 실습 모드 전 attachmentFlags 저장

    public virtual bool GetSuccess()
    {
        return this.isSuccess;
    }

    public virtual void SetSuccess(bool state)
    {
        this.isSuccess = state;
    }

    void OnDestroy()
    {
        if (objGameNextEffect != null)
            objGameNextEffect.SetActive(false);
        RemoveAllComponent();
    }

    /// <summary>
    /// Overrides should call base.Start(), as DropDish does, because SetSilsup, ReleaseSilsup and
    /// the hover handlers use attachHash and the cached components set here.
    /// </summary>
    public virtual void Start()
    {
        GetComponent();

        // Get effect 이펙트를 잡음
        if (isGameNextEffect)
            objGameNextEffect = GameMgr.GetInstance().objCommonNextEffect;

        // 포지션 저장
        oldPosition = transform.position;
        // The pose captured here is what Reposit and ImmediatelyReposit restore; moving the object
        // later does not update it.
        oldRotation = transform.rotation;

        // 이펙트 오브젝트 불러옴
        Transform effect = gameObject.transform.Find("Effect");
        // Transform.Find with a plain name checks direct children only; a missing child leaves the
        // field null and the matching effect calls do nothing.
        if (effect != null) { objEffect = effect.gameObject; } else { objEffect = null; }
        Transform hoverEffect = gameObject.transform.Find("HoverEffect");
        if (hoverEffect != null) { objHoverEffect = hoverEffect.gameObject; }
        Transform holdCollEffect = gameObject.transform.Find("HoldCollider");
        if (holdCollEffect != null) { objHoldColl = holdCollEffect.gameObject; }

        coll_new = GetComponent<Collider>();
        attachHash = new Dictionary<string, Hand.AttachmentFlags>();
    }

    // set silsup 실습 모드로
    public void SetSilsup()
    {
        // Disabling the Interactable stops hover and grab handling; the Throwable is destroyed
        // after its attachmentFlags are saved so ReleaseSilsup can rebuild it.
        Interactable interact = GetComponent<Interactable>();
        if (interact != null)
        {
            interact.enabled = false;
        }

        Throwable throwable = GetComponent<Throwable>();
        if (throwable != null)
        {
            if (!attachHash.ContainsKey(name))
            {
                attachHash.Add(name, throwable.attachmentFlags);
            }
            Destroy(throwable);
        }
    }

    // release silsup 실습 모드 해제
    public void ReleaseSilsup()
    {
        Debug.Log("ReleaseSilsup: " + name);

        Interactable interact = GetComponent<Interactable>();
        if (interact != null)
        {
            interact.enabled = true;
        }

        Throwable throwable = GetComponent<Throwable>();
        // A new Throwable is only built when none exists, so calling this without a prior
        // SetSilsup just re-enables the Interactable.
        if (throwable == null)
        {
            Debug.Log("Throwable 생성하기");
            throwable = gameObject.AddComponent<Throwable>();
            throwable.attachObject = this;
            throwable.restoreOriginalParent = true;
            GetComponent();
            if (attachHash.ContainsKey(name))
            {
                GetComponent<Throwable>().attachmentFlags = attachHash[name];
            }
        }
    }

    // 일정 시간 후 홀드 콜라이더 표시
    public virtual void SetHoldCollider_Interval(bool state)
    {
        // Invoke finds ShowHoldCollider by name after 0.5 s, so that method must keep its name.
        Invoke("ShowHoldCollider", 0.5f);
    }

    // 모든 컴포넌트 제거
    public virtual void RemoveAllComponent_Interval()
    {
        Invoke("RemoveAllComponent", 0.5f);
    }

    public virtual void ShowHoldCollider()
    {
        SetHoldCollider(true);
    }

    public virtual void RemoveAllComponent_NoColiider()
    {
        // Same as RemoveAllComponent except the Collider stays, so the object still collides but
        // can no longer be grabbed or moved by physics.
        Destroy(throwable);

        ObiRigidbody obiRigid = GetComponent<ObiRigidbody>();
        if (obiRigid != null)
            Destroy(obiRigid);

        Destroy(rigid);
        Destroy(interactable);
        ObiCollider obiCollider = GetComponent<ObiCollider>();
        if (obiCollider != null)
            Destroy(obiCollider);

        if (objHoverEffect != null && objHoverEffect.activeSelf)
        {
            objHoverEffect.SetActive(false);
        }

        if (objEffect != null && objEffect.activeSelf)
        {
            objEffect.SetActive(false);
        }

        if (objNextEffect != null && objNextEffect.activeSelf)
        {
            objNextEffect.SetActive(false);
        }
    }

    // 모든 컴포넌트 제거
    public virtual void RemoveAllComponent()
    {
        // Also run from OnDestroy; destroys the Throwable, Interactable, Rigidbody, any Obi
        // components and the Collider, then hides every active effect.
        Destroy(throwable);

        ObiRigidbody obiRigid = GetComponent<ObiRigidbody>();
        if (obiRigid != null)
            Destroy(obiRigid);
        
        if(rigid != null)
            Destroy(rigid);
        Destroy(interactable);
        ObiCollider obiCollider = GetComponent<ObiCollider>();
        if (obiCollider != null)
            Destroy(obiCollider);
        
        Collider collider = GetComponent<Collider>();

        if (collider != null)
            Destroy(collider);

        if (objHoverEffect!=null && objHoverEffect.activeSelf)
        {
            objHoverEffect.SetActive(false);
        }

        if (objEffect != null && objEffect.activeSelf)
        {
            objEffect.SetActive(false);
        }

        if (objNextEffect != null && objNextEffect.activeSelf)
        {
            objNextEffect.SetActive(false);
        }
    }

    // 잡기 관련 컴포넌트 제거 (Collider 유지)
    public virtual void RemoveComponent()
    {
        // Unlike RemoveAllComponent_NoColiider, any ObiCollider and the Collider are left in
        // place.
        Debug.Log("Call RemoveComponent");
        Destroy(throwable);
        Destroy(interactable);

        ObiRigidbody obiRigid = GetComponent<ObiRigidbody>();
        if (obiRigid != null)
            Destroy(obiRigid);
        Destroy(rigid);

        if (objHoverEffect != null && objHoverEffect.activeSelf)
        {
            objHoverEffect.SetActive(false);
        }

        if (objEffect != null && objEffect.activeSelf)
        {
            objEffect.SetActive(false);
        }

        if (objNextEffect != null && objNextEffect.activeSelf)
        {
            objNextEffect.SetActive(false);
        }

    }

    public virtual void SetHoldCollider(bool state)
    {
        // With a HoldCollider child, true strips the grab components and shows it while false
        // calls the EarnComponent hook and hides it; without that child, either value strips the
        // components.
        if (objHoldColl != null)
        {
            if (state)
                RemoveComponent();
            else
                EarnComponent();

            objHoldColl.SetActive(state);
        }
        else
        {
            RemoveComponent();
        }
        
    }

    // 힌트 표시
    public virtual void OnHint()
    {
        // isCurEvent makes OnDetachHand turn the effect back on after each release until
        // FinishEvent clears it.
        this.isCurEvent = true;
        SetEffect(true);
    }

    public virtual void HideEffect()
    {
        if (objEffect != null)
        {
            objEffect.SetActive(false);
        }
    }

    // 힌트 포인트 이펙트 표시
    public virtual IEnumerator OnHintPoint()
    {
        if (objEffect == null)
            yield break;

        // Run with StartCoroutine; the do-while blinks at least once and checks isAttach only
        // after each full 1 s cycle, so picked up 0.3 s in, the effect is hidden by OnPickHand,
        // set off again at 0.5 s, and the loop exits at 1.0 s.
        do
        {
            objEffect.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            objEffect.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        } while (!isAttach);

        yield return null;
    }

    public void SetEffect(bool state)
    {
        if (objEffect == null)
            return;

        objEffect.SetActive(state);
    }

    public void GetComponent()
    {
        // Refreshes the three cached references; call it again after adding or destroying those
        // components, as ReleaseSilsup and FixedPosition do.
        interactable = GetComponent<Interactable>();
        rigid = GetComponent<Rigidbody>();
        throwable = GetComponent<Throwable>();
    }

    // 잡았을 때
    public virtual void OnPickHand(Hand hand)
    {
        isMove = true;
        // isAttach ends the OnHintPoint loop and enables DropDish's collision handling.
        isAttach = true;
        curHand = hand;
        HideEffect();

        // Every component on this GameObject with an OnPickSound method receives the message;
        // DontRequireReceiver avoids an error when none has one.
        gameObject.SendMessage("OnPickSound", SendMessageOptions.DontRequireReceiver);

        if (objGameNextEffect != null)
        {
            objGameNextEffect.SetActive(true);
        }

        // GameMgr hears of the pickup only in Study mode, or in Free mode on a non-server client
        // in Classroom play; other combinations send nothing.
        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            GameMgr.GetInstance().PickUp(gameObject, hand);
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Free && VRConfig.isServer == false &&
            VRConfig.playmode == VRConfig.Playmode.Classroom)
        {
            GameMgr.GetInstance().PickUp_Network_Free(gameObject, hand);
        }
    }

    // 놓았을 때
    public virtual void OnDetachHand(Hand hand)
    {
        isAttach = false;
        isHover = false;

        if (this.isCurEvent)
        {
            SetEffect(true);
        }

        if (objGameNextEffect != null)
        {
            objGameNextEffect.SetActive(false);
        }

        isNext = false;
        curHand = null;
        // Unlike pickups, every release is reported to GameMgr whatever the mode.
        GameMgr.GetInstance().HandRelease(hand, gameObject);
        GameMgr.GetInstance().DetachFromHand(gameObject, hand);
    }

    // 초기 위치로 이동
    public virtual void Reposit()
    {
        // isReposit makes further calls do nothing during the one-second wait; PlayReposit clears
        // it when done.
        if (!isReposit)
        {
            isReposit = true;
            StartCoroutine(PlayReposit());
        }
    }

    // 초기 위치로 이동
    public virtual void ImmediatelyReposit()
    {
        // Detach first so the hand no longer holds the object when it is moved back.
        if (curHand != null)
        {
            curHand.DetachObject(gameObject);
            curHand = null;
        }

        // Velocities are zeroed and the body put to sleep before the teleport so no old momentum
        // carries over; WakeUp lets physics resume from the start pose.
        rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        rigid.Sleep();
        transform.position = oldPosition;
        transform.rotation = oldRotation;

        isMove = false;

        rigid.WakeUp();
    }

    protected virtual IEnumerator PlayReposit()
    {
        if (isReposit)
        {
            // After a one-second delay this runs the same steps as ImmediatelyReposit.
            yield return new WaitForSeconds(1f);
            if (curHand != null)
            {
                curHand.DetachObject(gameObject);
                curHand = null;
            }

            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            rigid.Sleep();
            transform.position = oldPosition;
            transform.rotation = oldRotation;

            isMove = false;

            rigid.WakeUp();

            isReposit = false;
        }
    }

    public void FixedPosition()
    {
        // Locks the object: refreshes the cache, stops grabbing, makes the body kinematic so
        // physics no longer moves it and destroys the Throwable; DropDish calls it on the first
        // held dish contact.
        GetComponent();
        interactable.enabled = false;
        rigid.isKinematic = true;
        Destroy(throwable);
    }

    public void FreezePos()
    {
        rigid.constraints = RigidbodyConstraints.FreezeAll;
    }

    public void MeltPos()
    {
        // Clears every constraint, including any set in the Inspector, not only those FreezePos
        // added.
        rigid.constraints = RigidbodyConstraints.None;
    }

    public virtual void NextEffect()
    {
        Debug.Log("***** NextEffect called *****");
        this.isNext = true;
        HideEffect();
        if (objNextEffect != null)
        {
            objNextEffect.SetActive(true);
        }
    }

    public virtual void FinishEvent()
    {
        Debug.Log("finish");
        // Clearing isCurEvent stops OnDetachHand from re-showing the hint, and all three effects
        // are hidden.
        this.isCurEvent = false;
        if (objEffect != null)
        {
            objEffect.SetActive(false);
        }
        if (objNextEffect != null)
        {
            objNextEffect.SetActive(false);
        }

        if (objGameNextEffect != null)
            objGameNextEffect.SetActive(false);

    }

    // 하일라이터(Hover light) 오브젝트인지
    private bool IsHoverObject()
    {
        if (objHoverEffect == null)
            return false;

        return true;
    }

    // hover 상태가 되었을 때
    public virtual void OnHover()
    {
        // The highlight changes only while the Interactable is enabled, so Silsup mode,
        // ReleaseInteractive and ReleaseComponent suppress it.
        if (IsHoverObject() && interactable.enabled)
        {
            objHoverEffect.SetActive(true);
        }
    }

    // hover 상태가 해제 되었을 때
    public virtual void OnRelease()
    {
        if (IsHoverObject() && interactable.enabled)
        {
            objHoverEffect.SetActive(false);
        }
    }

    public virtual void ReleaseInteractive()
    {
        interactable.enabled = false;
        throwable.attachmentFlags = 0;
    }

    public virtual void ReleaseComponent()
    {
        interactable.enabled = false;
        throwable.attachmentFlags = 0;
        // Beyond what ReleaseInteractive does, the body turns kinematic and any visible hover
        // highlight is hidden.
        rigid.isKinematic = true;
        if (objHoverEffect != null && objHoverEffect.activeSelf)
        {
            objHoverEffect.SetActive(false);
        }
    }

    public virtual void EarnComponent()
    {

    }

    public virtual void ReleaseComponent_Interval(float time)
    {
        // Invoke calls ReleaseComponent by name after time seconds, so that method must keep its
        // name.
        Invoke("ReleaseComponent", time);
    }
}
