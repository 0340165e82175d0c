/*
 * Drives the player's game UI and delivery flow: score text, heart icons, timer text and served
 * food. Delivery starts a coroutine that plays the tray effect, then matches the chair guest's
 * ordered FoodNum against the dishes in the game manager's tray table through GetTrayObject.
 * GetTrayObject empties that table and destroys every unmatched dish. A successful dish is moved
 * under the chair's delivery parent and renamed DeliveryFood so ClearFood can find it, and the
 * guest eats; a failed or missing dish angers the guest, and serving a chair with no ordering
 * guest costs a life. CreatePlayer resets lives and coins, and GameOver closes open orders and
 * switches the music once the game-over sound has played.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MG1;
using MG2;
using TMPro;
using Random = UnityEngine.Random;

public class Game_Player : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI txtScore;
    public GameObject objGameUI;
    public Text txtTimer;

    [SerializeField]
    private Image[] objLife;

    [SerializeField]
    private Material matHeart;
    [SerializeField]
    private Material matHeartEmpty;

    /// <summary>
    /// Number of hearts; objLife is indexed up to this count when lives are reset.
    /// </summary>
    private const int MAX_LIFE = 5;
    /// <summary>
    /// Used by GetTimer as the number of seconds in a minute.
    /// </summary>
    private const int MAX_PLAYTIME = 60;

    private int nCurLife;

    private float curTimer = 0f;
    /// <summary>
    /// Remaining play time in seconds, which the timer text shows.
    /// </summary>
    private float curLimitTimer = 300f;

    // 서빙 완료 효과
    public GameObject[] objDeliveryEffect;
    // 서빙 사라지는 효과
    public GameObject[] objDeliveryParent;

    [SerializeField]
    private GameObject objDeliveryPrefab;

    [SerializeField]
    private GameObject objTrayEffect;

    // 돈 생성
    [SerializeField]
    private Animator animCoin;
    [SerializeField]
    private Animator animHeart;

    // 게임 시작
    void Start () {
        if (!VRConfig.isServer)
        {
            txtScore.text = string.Format("{0}", GameMgr.GetInstance().nEarnCoin);
        }
    }

    /// <summary>
    /// Drives _Progress on the heart's material from 1 down in steps of 0.05 every 0.01 s; i takes
    /// 21 values from 0 to 1.0, so the last value set is about 0. Index 1 also switches the music
    /// to Game2.
    /// </summary>
    public IEnumerator LifeAnimation(int index)
    {
        float i = 0;
        if(index == 1)
            GameMgr.GetInstance().PlayBGM(Sound_BGM.Game2);
        
        do
        {
            objLife[index].material.SetFloat("_Progress", 1-i);

            i += 0.05f;
            yield return new WaitForSeconds(0.01f);
        } while (i < 1.01f);
    }

    // 서빙 효과
    public void Delivery(int chairIndex)
    {
        StartCoroutine(Delivery_Food(chairIndex));
    }

    // 돈 획득 연출
    public void EarnCoin(int coinCount)
    {
        StartCoroutine(EarnCoinAnimation(coinCount));
    }

    public void EarnCoinText()
    {
        // The shared coin count is raised before formatting, so the text shows the new total.
        txtScore.text = string.Format("{0}", ++GameMgr.GetInstance().nEarnCoin);
    }

    private IEnumerator EarnCoinAnimation(int coinCount)
    {
        // 애니메이션
        animCoin.SetInteger("EarnCoin", coinCount);

        // 애니메이션이 끝나면..
        yield return new WaitUntil(() => animCoin.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);

        // 픽업 끝나고 다시 idle로 돌려줌
        animCoin.SetInteger("EarnCoin", (int)MG1.AnimationID.Null);
    }

    /// <summary>
    /// Returns the first Dish, Bowl or glass_cup whose nFoodNum equals ordernum and marks it
    /// delivered. Every other tray object, including a second match, is destroyed with a boom
    /// effect, and the table is emptied. With ordernum -1 nothing matches, so the whole tray is
    /// cleared and null is returned; an empty table returns null with no effect.
    /// </summary>
    private ThrowObject GetTrayObject(int ordernum)
    {
        Dictionary<int, GameObject> dic_tray = GameMgr.GetInstance().in_tray_object;
        ThrowObject ret_obj = null;

        List<GameObject> objList = new List<GameObject>(); // 미준비 그릇들

        if (dic_tray.Count > 0)
        {
            // 주문코드와 일치하는 음식 찾기
            bool isFindFood = false;
            foreach (int key in dic_tray.Keys)
            {
                bool canDelete = false;
                GameObject obj = dic_tray[key];

                // 음식을 찾으려면 그릇만 찾는다.
                if (obj != null)
                {
                    ThrowObject trayItem = obj.GetComponent<ThrowObject>();
                    if (trayItem != null)
                    {
                        switch (trayItem.gameObject.name)
                        {
                            // 보틀은 필요 없음.
                            case "Dish":
                            case "Bowl":
                            case "glass_cup":
                                {
                                    if (ordernum != -1 && trayItem.nFoodNum == ordernum)
                                    {
                                        if (!isFindFood)
                                        {
                                            isFindFood = true;
                                            canDelete = true;
                                            trayItem.isDelivery = true;
                                            ret_obj = trayItem;
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    // Null entries are skipped, so they are neither returned nor destroyed.
                    if (!canDelete)
                    {
                        objList.Add(dic_tray[key]);
                    }
                }
            }

            dic_tray.Clear();

            // 틀린 음식
            if (objList.Count > 0)
            {
                GameMgr.GetInstance().ShowBoomEffect();

                for (int i = 0; i < objList.Count; i++)
                {
                    Destroy(objList[i]);
                }
            }

            return ret_obj;
        }

        return null;
    }

    private IEnumerator Delivery_Food(int chairIndex)
    {
        int ordernum = -1;

        yield return new WaitForSeconds(0.25f);
        GameMgr.GetInstance().PlayEffect(SoundEffect.Rank);
        objTrayEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        objTrayEffect.SetActive(false);

        ThrowObject throw_obj = null;

        // Only a guest in the Order state is served, and its FoodNum is the order code.
        if (GameMgr.GetInstance().nChairGuestIdx[chairIndex] != null && GameMgr.GetInstance().nChairGuestIdx[chairIndex].State == PlayerStatus.Order)
        {
            ordernum = GameMgr.GetInstance().nChairGuestIdx[chairIndex].FoodNum;
            throw_obj = GetTrayObject(ordernum);
            if(throw_obj == null)
            {
                GameMgr.GetInstance().nChairGuestIdx[chairIndex].Angry_Fail();
            }
            else if(throw_obj != null && !throw_obj.GetSuccess())
            {
                GameMgr.GetInstance().nChairGuestIdx[chairIndex].Angry_Fail();
            }
        }
        else
        {
            // Without an ordering guest, the tray is still emptied and destroyed, and a life is
            // taken through CurrentLife's setter.
            GetTrayObject(ordernum);
            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.OrderFail);
            GameMgr.GetInstance().GetPlayer().CurrentLife--;
        }

        // object find...
        if (throw_obj != null)
        {
            if (throw_obj.GetSuccess())
            {
                yield return new WaitForSeconds(0.25f);
                GameMgr.GetInstance().PlayEffect(SoundEffect.Rank);
                objDeliveryEffect[chairIndex].SetActive(true);

                yield return new WaitForSeconds(0.5f);

                GameObject obj = throw_obj.gameObject;
                obj.transform.SetParent(objDeliveryParent[chairIndex].transform);
                obj.name = "DeliveryFood"; // 지울 대상 이름 저장
                // The new name and tag move the dish out of the tray naming that GetTrayObject
                // switches on.
                obj.tag = "FoodProp";
                obj.transform.localPosition = Vector3.zero;

                objDeliveryEffect[chairIndex].SetActive(false);
                GameMgr.GetInstance().nChairGuestIdx[chairIndex].Eat();
            }
        }
    }

    // 현재 넘어온 생명의 값에 따라 동적으로 생명을 표시 혹은 미표시
    public int CurrentLife
    {
        // 생명 값을 반환
        get
        {
            return nCurLife;
        }

        // 받은 생명 값에 따라 사용가능한 생명의 개수가 변경됨
        set
        {
            // A value of 0 clears the count and hides the hearts left; any other value only lowers
            // the count by one, whatever value is given.
            if (value == 0)
            {
                animHeart.enabled = false;
                while (nCurLife > 0)
                    objLife[--nCurLife].gameObject.SetActive(false);
            }
            else
            {
                // CurrentLife-- passes nCurLife - 1, so from 1 life the value arrives as 0 and
                // takes the clearing branch above. From 2 lives down to 1, the music switches to
                // Game2 and the heart animator starts.
                if (nCurLife - 1 >= 0)
                {
                    if (nCurLife - 1 == 1)
                    {
                        GameMgr.GetInstance().PlayBGM(Sound_BGM.Game2);
                        animHeart.enabled = true;
                    }
                    else if (nCurLife - 1 <= 0)
                        animHeart.enabled = false;

                    objLife[--nCurLife].gameObject.SetActive(false);
                }
            }
        }
    }

    // 타이머(플레이타임) 문자열 변환
    public string GetTimer(float time)
    {
        // Splits curLimitTimer into minutes and seconds; 125.7 gives min 2 and sec 5, shown as
        // 02:05.
        int min = (int)(curLimitTimer / 60);
        int sec = (int)(curLimitTimer - (min * MAX_PLAYTIME));

        return string.Format("{0:00}:{1:00}", min, sec);
    }

    // 플레이타임 반환
    public float CurrentLimitTimer
    {
        get
        {
            return curLimitTimer;
        }

        set
        {
            curLimitTimer = value;
            // Game type 1 shows an infinity sign instead of a countdown.
            if (VRConfig.gametype == 1)
            {
                txtTimer.text = "∞";
            }
            else
            {
                txtTimer.text = GetTimer(curLimitTimer);
            }
        }
    }

    public void InitTimer()
    {
        txtTimer.text = string.Empty;
    }


    // 타이머 현황
    public float CurrentTimer
    {
        get
        {
            return curTimer;
        }

        set
        {
            curTimer = value;
        }
    }

    // 초기화...
    void Init()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            objGameUI.SetActive(true);
        }

        // Lives start at MAX_LIFE and every heart is shown again, and coins go back to 0.
        nCurLife = MAX_LIFE;

        DrawLife();

        GameMgr.GetInstance().nEarnCoin = 0;

        txtScore.text = string.Format("{0}", GameMgr.GetInstance().nEarnCoin);
    }

    // 초기화
    void InitLife()
    {
        for (int ix = 0; ix < MAX_LIFE; ++ix)
        {
            objLife[ix].gameObject.SetActive(true);
        }
    }

    private void DrawLife()
    {
        InitLife();
    }

    public void ClearAllFood()
    {
        for (int i = 0; i < objDeliveryEffect.Length; i++)
        {
            // Looks for a child named DeliveryFood under the parent of each chair's effect object;
            // Find returns only the first such child.
            Transform trans = objDeliveryEffect[i].transform.parent.Find("DeliveryFood");

            if (trans != null)
            {
                Destroy(trans.gameObject);
            }
        }
    }

    public void ClearFood_Interval(float time)
    {
        // Invoke calls ClearAllFood by name after the given number of seconds.
        Invoke("ClearAllFood", time);
    }

    public void ClearFood(int chairIndex)
    {
        Transform trans = objDeliveryEffect[chairIndex].transform.parent.Find("DeliveryFood");

        if (trans != null)
        {
            Destroy(trans.gameObject);
        }
    }

    public void CreatePlayer()
    {
        Init();

        txtScore.gameObject.SetActive(true);
    }

    /// <summary>
    /// 게임 오버 처리
    /// </summary>
    public void GameOver()
    {
        GameMgr.GetInstance().StopBgm();
        
        VRConfig.isPlay = false;

        // 앉아있는 손님들 모두 떠나감.
        for (int i = 0; i < GameMgr.GetInstance().nChairGuestIdx.Length; i++)
        {
            if (GameMgr.GetInstance().nChairGuestIdx[i] != null)
            {
                // 오더 닫기.. 
                GameMgr.GetInstance().nChairGuestIdx[i].CloseOrder();
            }
        }

        // The music change waits for the length that Get_PlayOneshotSound returns for the
        // game-over sound, then stops the cooking sounds and both gas burners.
        StartCoroutine(GameOverBGM(Sound_BGM.Game, GameMgr.GetInstance().Get_PlayOneshotSound(SoundEffect.GameOver)));

        animHeart.enabled = false;
    }

    private IEnumerator GameOverBGM(Sound_BGM bgm, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        GameMgr.GetInstance().PlayBake(false);
        GameMgr.GetInstance().PlayBubble(false);
        GameMgr.GetInstance().GasOn("Pot", false);
        GameMgr.GetInstance().GasOn("Pan", false);

        GameMgr.GetInstance().PlayBGM(bgm);
    }

    public void CreatePlayer(float time)
    {
        // Delays CreatePlayer by the given number of seconds through Invoke.
        Invoke("CreatePlayer", time);
    }
}
