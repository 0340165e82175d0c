/*
 * Counts pineapple cuts and stored pieces and acts when each reaches its limit, five cuts and six
 * stores, with the outcome depending on game mode.
 */
using UnityEngine;

public class PineappleManager : ThemaMgr
{
    public ThrowObject knife;
    const int nMaxSlice = 5;
    const int nMaxStore = 6;
    int CurSlice;
    int CurStore;

    /// <summary>
    /// In Study the fifth cut calls SuccessPlay and finishes the knife. In other modes the fifth
    /// cut resets the count to 0 and enables the "board_trigger" collider. The guard stops counting
    /// once the count passes 5.
    /// </summary>
    public void OnSlice()
    {
        if (CurSlice > nMaxSlice) return;
        CurSlice++;

        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if (CurSlice == nMaxSlice)
            {
                GameMgr.GetInstance().SuccessPlay();
                knife.FinishEvent();
            }
        }
        else
        {
            if (CurSlice == nMaxSlice)
            {
                CurSlice = 0;
                GameObject.Find("board_trigger").GetComponent<Collider>().enabled = true;
            }
        }
    }

    /// <summary>
    /// The sixth store ends the round: StudyResult in Study, or Success then Result in Free. Other
    /// modes only count.
    /// </summary>
    public void OnStore()
    {
        if (CurStore > nMaxStore) return;

        CurStore++;

        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            if (CurStore == nMaxStore)
            {
                GameMgr.GetInstance().StudyResult();
            }
        }
        else if(VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            if(CurStore == nMaxStore)
            {
                GameMgr.GetInstance().Success();
                GameMgr.GetInstance().Result();
            }
        }
    }

}
