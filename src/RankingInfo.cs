/*
 * Fills one on-screen ranking row, either from a "|"-separated string or from a RankData, and
 * picks a grade badge material from the score.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RankingInfo : MonoBehaviour
{
    /// <summary>
    /// Grade is -1, so the other members start at 0 and index txtRankInfo as Order 0, Score 1, Time
    /// 2 and Regtime 3.
    /// </summary>
    private enum RankDataInfo { Grade = -1, Order, Score, Time, Regtime }

    [SerializeField]
    private TextMeshProUGUI[] txtRankInfo;

    [SerializeField]
    private Image imgRank;

    [SerializeField]
    private Material[] matGrade;
    [SerializeField]
    private Material matLayout;

    void Start()
    {
        // Instantiate gives each row its own copy of the layout material, so changes to one row do
        // not reach the shared asset.
        GetComponent<Image>().material = Instantiate(matLayout);
    }

    public void OnDrawText(string text)
    {
        string[] strInfo = text.Split('|');

        if (strInfo.Length != 4) return;

        for(int i = 0; i < txtRankInfo.Length; i++)
            txtRankInfo[i].text = strInfo[i];
    }

    public void OnDrawObject(RankData rankdata)
    {
        // An empty regtime marks a row with no record, so all texts are cleared and the badge is
        // hidden.
        if(rankdata.regtime != string.Empty)
        {
            txtRankInfo[(int)RankDataInfo.Order].text = rankdata.order.ToString();
            txtRankInfo[(int)RankDataInfo.Score].text = rankdata.score.ToString();
            txtRankInfo[(int)RankDataInfo.Time].text = rankdata.time;
            txtRankInfo[(int)RankDataInfo.Regtime].text = rankdata.regtime;
            // GetGrade turns the score into an index into matGrade, and that index is copied into
            // a new material for this badge.
            imgRank.material = Instantiate(matGrade[VRConfig.GetGrade(rankdata.score)]);
            imgRank.gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < txtRankInfo.Length; i++)
                txtRankInfo[i].text = string.Empty;
            imgRank.gameObject.SetActive(false);
        }
    }
}
