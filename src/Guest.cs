/*
 * A customer NPC that walks by NavMeshAgent from its spawn point to one of four goal spots, sits,
 * orders a dish drawn by level-weighted chance, waits under a patience display, then either eats
 * and pays or gets angry, and finally walks back to where it started. Init records the start point
 * and goal index and sets off. Trigger colliders named Chair, Stop and Finish drive sitting down,
 * leaving from the fourth spot, and removal. Order chooses the dish, and DrawRecipe shows it and
 * registers the seat with GameMgr. The Animator's "State" integer and the PlayerStatus property
 * together carry the life cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Guest : MonoBehaviour
{
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private GameObject obj;

    public NavMeshAgent nv;
    private Rigidbody rigidbody;

    [SerializeField]
    private Material[] matEyes;
    [SerializeField]
    private Material[] matCloths;

    [SerializeField]
    private Texture[] texEyes;
    [SerializeField]
    private Texture[] texCloths;

    [SerializeField]
    private SkinnedMeshRenderer meshChar;

    public bool isReverse;
    private bool isHit;

    public bool isChair;
    private float nWaitingCount;

    public float fEatTimeCount;

    [SerializeField]
    private GameObject objCoinEffect;

    [SerializeField]
    private GameObject objBubble;

    public GuestTimer gst;

    [SerializeField]
    private Material matRecipe;

    [SerializeField]
    private Material matFood;

    [SerializeField]
    private Image imgFood;

    [SerializeField]
    private Image imgRecipe;

    private Collider coll;

    /// <summary>
    /// Patience in waiting-time units per level, indexed by nLevel. Order() takes a level past the
    /// last (GetLevel gives 6 after six minutes) as the last.
    /// </summary>
    private int[] enduranceTime = new int[] { 135, 132, 130, 128, 125, 120 };
    /// <summary>
    /// Weights for dishes 0 to 4, one row per level; GetFoodNum picks a dish with chance
    /// proportional to its weight. Row 2 sums to 120, so dish 4 has a 20/120 chance.
    /// </summary>
    private int[][] recipeTable = new int[][]
    {
        new int[]{50,50,0,0,0},
        new int[]{35,35,25,0,0},
        new int[]{30,30,30,10,20},
        new int[]{20,20,30,10,20},
        new int[]{20,20,20,20,20},
        new int[]{10,10,25,25,30}
    };

    /*Array Start*/
    public Vector3[] vecGoal = new Vector3[]
    {
        new Vector3(2.792f,0,-1.57f),
        new Vector3(1.109f,0,-1.57f),
        new Vector3(-0.58f,0,-1.57f),
        new Vector3(0.4500005f,0,-4.35f),
    };
    /*Array End*/

    private Vector3 vecStart = Vector3.zero;

    private PlayerStatus pState;

    /*Prop Start*/
    public PlayerStatus State
    {
        get { return pState; }
        set { pState = value; }
    }

    /// <summary>
    /// The setter adds the value rather than storing it: Init's WaitingTime = 0 leaves the count as
    /// it was, and Order adds the level's patience to whatever remains.
    /// </summary>
    public float WaitingTime
    {
        get { return nWaitingCount; }
        private set
        {
            nWaitingCount += value;
        }
    }

    public int nChair = -1;

    private int nFoodNum = -1;
    public int FoodNum { get { return nFoodNum; } }

    private int nLevel = -1;

    private bool isAngry = false;
    /*Prop End*/

    // Start is called before the first frame update
    void Start()
    {
        coll = GetComponent<Collider>();
    }

    /// <summary>
    /// 고객 입장 초기화
    /// </summary>
    /// <param name="index"> 의자 고유 인덱스 번호 </param>
    public void Init(int index)
    {
        // Saved before moving so OnCallback_Exit can send the guest back to this spot.
        vecStart = transform.position;      // 시작 지점 저장
        nChair = index;

        WaitingTime = 0;

        anim.SetInteger("State", 1);        // 애니메이션 상태 변경
        // nChair must be 0 to 3, the indexes of vecGoal; at index 3 the Stop trigger sends the
        // guest out again.
        nv.SetDestination(vecGoal[nChair]); // 자리 이동
    }

    public void Init(int index, GuestTimer gst)
    {
        // The integer Random.Range excludes its upper bound: eyes 0 to 2, clothes 0 to 4.
        int nRandomEyes = Random.Range(0, 3);
        int nRandomCloth = Random.Range(0, 5);

        // Copies of the textures are assigned to this renderer's materials, so each guest shows
        // its own random look.
        meshChar.materials[0].mainTexture = Instantiate(GameMgr.GetInstance().GetGuest().GetTextureClothes(nRandomCloth));
        meshChar.materials[1].mainTexture = Instantiate(GameMgr.GetInstance().GetGuest().GetTextureEyes(nRandomEyes));

        Init(index);
    }

    public bool CompareOrder(int index)
    {
        if (FoodNum == index) return true;
        else return false;
    }

    // Update is called once per frame
    void Update()
    {
        // A guest not seated while Idle or Exit is held on animator state 1 every frame.
        if (!isChair)
        {
            if (State.Equals(PlayerStatus.Idle) || State.Equals(PlayerStatus.Exit))
            {
                anim.SetInteger("State", 1);
            }
        }

        // 선회
        if (isChair && !isReverse)
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime);
        else if (isReverse)
        {
            // Turns toward the walking direction only while actually moving, since a zero velocity
            // gives no direction to look along.
            if (nv.velocity.sqrMagnitude > Mathf.Epsilon)
            {
                Vector3 vec = Quaternion.LookRotation(nv.velocity.normalized).eulerAngles;
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(vec), Time.deltaTime);
            }
        }
    }

    public void Waiting()
    {
        // The first call shows the timer at full progress; each later call spends 0.01 patience
        // and shows what is left as a fraction of the level's patience.
        if (gst != null)
        {
            // 주문 이미지 온오프
            if (!gst.gameObject.activeSelf)
            {
                gst.SetText(1, WaitingTime);
                gst.gameObject.SetActive(true);
            }
            else
            {
                nWaitingCount -= 0.01f;
                // Relies on Order having set nLevel. Example: level 0 patience 135 with 67.5 left
                // gives 1 - (135 - 67.5) / 135 = 0.5.
                float progress = 1 - ((enduranceTime[nLevel] - nWaitingCount) / enduranceTime[nLevel]);
                gst.SetText(progress, WaitingTime);
            }
        }
    }

    public void Angry_Fail()
    {
        GameMgr.GetInstance().PlayTwoSound(SoundEffect.OrderFail, SoundEffect.CatAngry, 1.0f);
        // Each failed order costs the player one life before the angry animation starts.
        GameMgr.GetInstance().GetPlayer().CurrentLife--;
        Angry();
    }

    public void Angry()
    {
        // Setting Wait here lets OnCompleteAnimation switch the guest to Exit afterwards, and
        // isAngry sends that coroutine down its angry path.
        if (!isHit)
        {
            objBubble.SetActive(false);
            State = PlayerStatus.Wait;
            isAngry = true;
        }
        anim.SetInteger("State", 6);
        StartCoroutine(OnCompleteAnimation());
    }

    public void CloseOrder()
    {
        objBubble.SetActive(false);
        gst.gameObject.SetActive(false);
    }

    public void Exit()
    {
        // One-second pause before walking back.
        Invoke("OnCallback_Exit", 1f);
    }

    /// <summary>
    /// 고객 퇴장처리
    /// </summary>
    public void OnCallback_Exit()
    {
        isReverse = true;
        nv.SetDestination(vecStart);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only an ordering guest in animator state 2 or 3 reacts to a hit: it switches to state 6,
        // and OnCompleteAngry later returns it to 2.
        if (State.Equals(PlayerStatus.Order))
        {
            int state = anim.GetInteger("State");

            Debug.Log("collision state : " + state);

            if (state == 3 || state == 2)
            {
                anim.SetInteger("State", 6);

                GameMgr.GetInstance().PlayHitSound();
                StartCoroutine(OnCompleteAngry());
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        switch(other.name)
        {
            case "Chair":
                {
                    // Leaving the chair on the way out clears isChair, so Update stops turning
                    // toward the identity rotation and plays the walking state again.
                    if (State.Equals(PlayerStatus.Exit) && isChair)
                        isChair = false;

                    break;
                }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        switch(other.name)
        {
            case "Stop":
                {
                    // Only the guest sent to goal index 3 leaves on reaching Stop, and each such
                    // guest adds one to GameMgr.nOrderCnt.
                    if(nChair == 3)
                    {
                        State = PlayerStatus.Exit;
                        GameMgr.GetInstance().nOrderCnt++;
                        Exit();
                    }
                    break;
                }
            case "Finish": // 맵 밖에 있는 콜라이더
                {
                    if(State.Equals(PlayerStatus.Exit))
                    {
                        Destroy(this.gameObject);
                    }
                    break;
                }
            case "Chair":
                {
                    // On first reaching a chair while Idle, the sit animation 0 plays and Order
                    // runs three seconds later.
                    if (State.Equals(PlayerStatus.Idle) && !isChair)
                    {
                        isChair = true;

                        anim.SetInteger("State", 0);
                        StartCoroutine(OnCompleteAnimation());
                        Invoke("Order", 3);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Example: row {50,50,0,0,0} has sum 100. With rand in 0..99, 0..49 picks dish 0 and 50..99
    /// picks dish 1. The loop stops at the first zero weight. If it runs past the last column, the
    /// result is clamped to 4.
    /// </summary>
    private int GetFoodNum(int level)
    {
        int i = 0;
        int[] arr = null;
        int sum = 0;

        // Levels 5 and above share the last row.
        if (level >= 5)
            arr = recipeTable[5];
        else
            arr = recipeTable[level];

        for (i = 0; i < arr.Length; ++i)
            sum += arr[i];

        int rand = Random.Range(0, sum);
        sum = 0;

        // Running sums: for row {35,35,25,0,0} with sum 95, rand 0..34 gives 0, 35..69 gives 1 and
        // 70..94 gives 2; the zero at index 3 ends the loop.
        for (i = 0; i < arr.Length && arr[i] != 0; ++i)
        {
            if (rand < arr[i] + sum)
                break;

            sum += arr[i];
        }

        if (i == arr.Length) i = 4;

        return i;
    }

    /// <summary>
    /// 고객 주문
    /// </summary>
    private void Order()
    {
        State = PlayerStatus.Order;
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.CatOrder);

        // GetLevel is capped to the last patience index, so every level past 5 uses the level 5
        // values.
        nLevel = System.Math.Min(GameMgr.GetInstance().GetLevel(), enduranceTime.Length - 1);
        nFoodNum = GetFoodNum(nLevel);

        WaitingTime = enduranceTime[nLevel];
        DrawRecipe();
        objBubble.SetActive(true);
    }

    private void DrawRecipe()
    {
        // Copies of the materials, so setting their textures leaves the shared assets untouched.
        Material materialRecipe = Instantiate(matRecipe);
        Material materialFood = Instantiate(matFood);

        materialRecipe.mainTexture = GameMgr.GetInstance().GetGuest().GetTextureRecipe(nFoodNum);
        materialFood.mainTexture = GameMgr.GetInstance().GetGuest().GetTextureFood(nFoodNum);

        imgFood.material = materialFood;
        imgRecipe.material = materialRecipe;

        // The timer is still hidden at this point, so Waiting shows it for the first time; GameMgr
        // is then told which seat has an order.
        Waiting();

        GameMgr.GetInstance().SetOrder(nChair);
    }

    /// <summary>
    /// 고객이 음식을 먹기 시작
    /// </summary>
    public void Eat()
    {
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.OrderGood);

        // Three units of eating; Eating removes 0.01 per call, so 300 calls empty it.
        fEatTimeCount = 3;

        State = PlayerStatus.Eat;
        objBubble.SetActive(false);
        gst.gameObject.SetActive(false);
        anim.SetInteger("State", 4);
    }

    /// <summary>
    /// NPC가 먹고 있는 중
    /// </summary>
    public void Eating()
    {
        if (fEatTimeCount > 0)
            fEatTimeCount -= 0.01f;
    }

    /// <summary>
    /// NPC가 먹고 난 이후
    /// </summary>
    public void Happy()
    {
        // The Wait check lets Happy act only once per meal; repeated calls do nothing.
        if (State != PlayerStatus.Wait)
        {
            State = PlayerStatus.Wait;
            // Removes the served food placed under this seat's delivery parent and clears the
            // player's record for the seat.
            Transform tran = GameMgr.GetInstance().GetPlayer().objDeliveryParent[nChair].transform.Find("DeliveryFood");

            if (tran != null)
                Destroy(tran.gameObject);

            GameMgr.GetInstance().GetPlayer().ClearFood(nChair);

            GameMgr.GetInstance().PlayTwoSound(SoundEffect.CatHappy, SoundEffect.CatCoin, 0.25f);
            objCoinEffect.SetActive(true);
            anim.SetInteger("State", 5);
            StartCoroutine(OnCompleteAnimation());
        }
    }

    /// <summary>
    /// state is captured when the coroutine starts; the wait ends once the layer-0 clip is not
    /// "cat_angry" and its normalizedTime is below 1, and the animator then goes back to state 2.
    /// </summary>
    private IEnumerator OnCompleteAngry()
    {
        int state = anim.GetInteger("State");

        yield return new WaitUntil(()=> state == 6 && !anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.Equals("cat_angry") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f);

        anim.SetInteger("State", 2);
    }

    /// <summary>
    /// Waits for the animation set just before the call to end, then picks the next animator state:
    /// angry (6) goes to 1 after hiding the timer for 2 seconds if isAngry is set, else to 2; happy
    /// (5) pays coins and goes to 0; sitting (0) goes to 2.
    /// </summary>
    private IEnumerator OnCompleteAnimation()
    {
        int state = anim.GetInteger("State");

        if (state == 5) Debug.Log("in OnCompleteAnimation()");

        // For state 6 the wait ignores normalizedTime and ends as soon as the layer-0 clip is no
        // longer "cat_angry"; every other state waits until normalizedTime reaches 1.
        yield return new WaitUntil(()=>
            (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f && state != 6) || 
            (state == 6 && !anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.Equals("cat_angry")));

        if (state == 5) Debug.Log("in OnCompleteAnimation() 222");

        if (state == 6 && !anim.GetCurrentAnimatorClipInfo(0)[0].clip.name.Equals("cat_angry"))
        {
            if (isAngry)
            {
                // 11 is only a local marker for the angry path; it leads to animator state 1
                // below.
                state = 11;
                gst.Hide();

                yield return new WaitForSeconds(2.0f);
            }
            else
                state = 3;
        }
        if (state == 5)
        {
            // Coins equal the dish number, except dish 0, which pays 1: dish 3 pays 3.
            int nCoin = nFoodNum;
            if (nFoodNum == 0) nCoin = 1;
            objCoinEffect.SetActive(false);
            GameMgr.GetInstance().GetPlayer().EarnCoin(nCoin);
            state = 5;
        }

        if (state == 11)
        {
            anim.SetInteger("State", 1);
        }
        else
        {
            // States 0 and 3 or higher go to 2, except 5, which goes to 0; states 1 and 2 go to 0.
            if (state >= 3 || state == 0)
            {
                if (state == 5)
                {
                    anim.SetInteger("State", 0);
                }
                else
                {
                    anim.SetInteger("State", 2);
                }
            }
            else
            {
                anim.SetInteger("State", 0);
            }
        }

        // Guests put in Wait by Angry or Happy switch to Exit once their animation is done.
        if (State.Equals(PlayerStatus.Wait))
        {
            State = PlayerStatus.Exit;
        }
    }
}
