using UnityEngine;

/// <summary>
/// The ranking screen's notice that the cafe grade went up: the old and the new grade (0 to 3).
/// RankingManager closes it.
/// </summary>
public class RankingPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objOldGrade;
    [SerializeField]
    private GameObject[] objNewGrade;

    public void ShowPopup(int oldGrade, int newGrade)
    {
        for (int i = 0; i < objOldGrade.Length; i++)
        {
            objOldGrade[i].SetActive(i == oldGrade);
            objNewGrade[i].SetActive(i == newGrade);
        }
        gameObject.SetActive(true);
    }
}
