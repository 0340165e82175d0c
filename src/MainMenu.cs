using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The teacher's screen ("Canvas"): up to three connected students, one slot each, the step the
/// running student has reached, and the result the student last reported.
/// </summary>
public class MainMenu : MonoBehaviour
{
    [SerializeField]
    private ClassServer classServer;
    [SerializeField]
    private GameObject[] objUser;
    [SerializeField]
    private Text[] txtUser;
    [SerializeField]
    private Text txtStep;
    [SerializeField]
    private GameObject objResultTab;
    [SerializeField]
    private Text txtResult;

    private int[] nodes = { -1, -1, -1 };

    public void resetUserlist()
    {
        for (int i = 0; i < objUser.Length; i++)
        {
            objUser[i].SetActive(false);
            txtUser[i].text = string.Empty;
            nodes[i] = -1;
        }
    }

    public void setUserinfo(int slot, string nickname, int node)
    {
        objUser[slot].SetActive(true);
        txtUser[slot].text = nickname;
        nodes[slot] = node;
    }

    /// <summary>A slot's button: the student shown there is the one the teacher runs.</summary>
    public void OnSelectUser(int slot)
    {
        if (nodes[slot] >= 0)
        {
            classServer.OnSelectStudent(nodes[slot]);
        }
    }

    public void DrawStepStatus(int gameNo, int step)
    {
        txtStep.text = string.Format("{0} - Step {1}", (ThemaInfo)gameNo, step);
    }

    public void OnGameResultTab()
    {
        GameMgr gameMgr = GameMgr.GetInstance();
        objResultTab.SetActive(true);
        txtResult.text = string.Format("Success {0} / Fail {1}", gameMgr.nResult_Success, gameMgr.nResult_Failed);
    }
}
