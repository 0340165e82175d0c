using UnityEngine;

/// <summary>
/// The cafe shown in the menu: one look per grade (VRConfig.grade, 0 to 3), the current one active.
/// </summary>
public class UI_CafeUpgrade : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objCafe;

    public void ShowCafe(int grade)
    {
        for (int i = 0; i < objCafe.Length; i++)
        {
            objCafe[i].SetActive(i == grade);
        }
    }
}
