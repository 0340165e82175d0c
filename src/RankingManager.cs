/*
 * Keeps a persistent top-five ranking under the PlayerPrefs key "RankingScore" and shows it after
 * a game. Start loads the stored table or builds a default one. ShowRankUI builds the player's
 * record, SortOrder inserts it by score and pushes lower rows down, and the Sort coroutine saves
 * the table if anything moved before DrawUI fills the rows. PlayRegame fades out, clears delivered
 * objects, respawns the cook, resets the time limit and starts play again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Valve.VR;

public class RankingManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI[] textStaticField;

    private const int MAX_COUNT = 10;

    [SerializeField]
    private RankingInfo[] rankInfo;

    [SerializeField]
    private RankingInfo myRankInfo;

    private RankData myData = new RankData();

    private RankData[] rRankData;

    private bool isSort = false;

    private int nChangeCnt = 0;

    [SerializeField]
    private GameObject objScreen;

    private string strCountMsg = "{0}초 뒤 게임이 시작됩니다.";

    private bool isRegame = false;

    [SerializeField]
    private TextMeshProUGUI txtExplain;

    [SerializeField]
    private RankingPopup popup;

    void Start()
    {
        string strrankscore = PlayerPrefs.GetString("RankingScore");
        // GetString returns an empty string for a missing key, and that leads to the default
        // table.
        if (strrankscore == null || strrankscore == string.Empty)
            MakeDefaultData();
        else
        {
            rRankData = Serializer.Deserialize<RankData[]>(strrankscore);
            // Deserialize returns null when the text fails JSON parsing, so the bad key is removed
            // and MakeDefaultData writes a fresh table.
            if (rRankData == null)
            {
                PlayerPrefs.DeleteKey("RankingScore");
                MakeDefaultData();
            }
        }
    }

    void OnDisable()
    {
        txtExplain.text = "화면에 컨트롤러 버튼을 누르면 영업이 재 시작 됩니다.";
        isRegame = false;
    }
    //디폴트 랭킹 생성
    private void MakeDefaultData()
    {
        string strrankscore = PlayerPrefs.GetString("RankingScore");
        if (strrankscore == null || strrankscore == string.Empty)
        {
            // Five rows with score 0, orders 1 to 5 and the current time as regtime. The regtime
            // is filled so RankingInfo draws these rows instead of blanking them.
            RankData[] defaultRows = new RankData[5];
            for (int i = 0; i < defaultRows.Length; i++)
            {
                defaultRows[i] = new RankData();
                defaultRows[i].order = i + 1;
                defaultRows[i].regtime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm");
            }
            PlayerPrefs.SetString("RankingScore", Serializer.ObjectToStringSerialize(defaultRows));
        }
        // Start runs again to load the table just written, so rRankData is filled the same way as
        // on a normal launch.
        Start();
    }

    public void CloseRankUI()
    {
        objScreen.SetActive(false);
    }

    public void ShowRankUI(int score)
    {
        nChangeCnt = 0;
        myData = new RankData();
        myData.score = score;
        // Order 6 is one past the table, so a score that places nowhere still shows as 6 in the
        // player's own row.
        myData.order = 6;
        myData.grade = VRConfig.GetGrade(score);
        // The grade popup appears only when this game's grade beats the stored VRConfig.grade,
        // which is then raised to it.
        if (myData.grade > VRConfig.grade)
        {
            popup.ShowPopup(VRConfig.grade, myData.grade);
            VRConfig.grade = myData.grade;
        }

        float timer = GameMgr.GetInstance().GetPlayer().CurrentTimer;
        // Example: a timer of 125.7 gives nMin 2 and nSec (int)5.7 = 5, formatted as "02:05".
        int nMin = (int)timer / 60;
        int nSec = (int)(timer - nMin * 60f);
        myData.time = string.Format("{0:00}:{1:00}", nMin, nSec);
        myData.regtime = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm");

        StartCoroutine(Sort());
    }

    private IEnumerator Sort()
    {
        SortOrder(myData);
        // SortOrder runs to completion synchronously, so isSort is already false when this wait
        // checks it.
        yield return new WaitUntil(() => !isSort);

        // nChangeCnt counts every insertion, including each pushed-down row, and is reset in
        // ShowRankUI. Nothing is saved when the score placed nowhere.
        if (nChangeCnt > 0)
        {
            PlayerPrefs.SetString("RankingScore", Serializer.ObjectToStringSerialize(rRankData));
        }
        
        DrawUI();
    }

    //랭킹 정렬
    private void SortOrder(RankData mydata)
    {
        // Puts mydata above the first row with a strictly lower score, gives the displaced row
        // mydata's old order and recurses with it, so rows move down one place and the last one
        // drops out. Example: for scores 50,40,30,20,10 and a new 35, the 35 takes index 2 as
        // order 3, then 30, 20 and 10 each move down one place. The 10 finds no lower row and
        // leaves with order 6. Equal scores never displace.
        isSort = true;

        bool isChange = false;
        RankData displaced = new RankData();
        for (int i = 0; i < rRankData.Length; i++)
        {
            
            if (rRankData[i].score < mydata.score)
            {
                displaced = rRankData[i];
                displaced.order = mydata.order;
                mydata.order = i + 1;
                rRankData[i] = mydata;

                nChangeCnt++;
                isChange = true;
                break;
            }
        }

        if (isChange)
            SortOrder(displaced);
        else
            isSort = false;
    }
    //화면 출력
    private void DrawUI()
    {
        for(int i = 0; i < rRankData.Length; i++)
        {
            rankInfo[i].OnDrawObject(rRankData[i]);
        }
        // When the player ranked, myData is the same object now held in rRankData, so this row
        // shows the new order.
        myRankInfo.OnDrawObject(myData);
        objScreen.SetActive(true);
    }
    //다시 하기 
    public void PlayRegame()
    {
        // isRegame blocks a second countdown until Count_Regame or OnDisable clears it.
        if (isRegame) return;

        isRegame = true;
        StartCoroutine(Count_Regame());
    }

    private IEnumerator Count_Regame()
    {
        GameMgr.GetInstance().ChangeVolume(0.02f);
        SteamVR_Fade.View(Color.black, 2.0f);

        var objDeliveryParent = GameMgr.GetInstance().GetPlayer().objDeliveryParent;
        for(int i = 0; i < objDeliveryParent.Length; i++)
        {
            if(objDeliveryParent[i].transform.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed while
                // this loop runs.
                for(int j = 0; j < objDeliveryParent[i].transform.childCount; j++)
                {
                    Transform t = objDeliveryParent[i].transform.GetChild(j);
                    if (t != null) Destroy(t.gameObject);
                }
            }
        }
        txtExplain.text = "화면에 컨트롤러 버튼을 누르면 영업이 재 시작 됩니다.";
        isRegame = false;
        objScreen.SetActive(false);
        // The 2-second wait matches the fade to black started above, so the reset below happens
        // while the view is dark.
        yield return new WaitForSeconds(2.0f);

        Destroy(GameObject.Find("Cook"));

        GameMgr.GetInstance().SpawnCook();


        // Time mode gets a limit of 360 seconds and every other game type gets 999.
        if (VRConfig.gametype == (int)VRConfig.GameType.Time)
            GameMgr.GetInstance().GetPlayer().CurrentLimitTimer = 360f;
        else
            GameMgr.GetInstance().GetPlayer().CurrentLimitTimer = 999f;

        // Fades back in over 1 second and starts play once the fade has finished.
        SteamVR_Fade.View(Color.clear, 1f);
        yield return new WaitForSeconds(1.0f);

        GameMgr.GetInstance().PlayGame();
    }

    public void OnButton_Yes()
    {
        objScreen.SetActive(false);
        OnButton_Close();
        GameMgr.GetInstance().CheatThema();
    }

    public void OnButton_Close()
    {
        popup.gameObject.SetActive(false);
    }
}
