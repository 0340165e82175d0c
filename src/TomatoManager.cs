/*
 * Counts tomato slices and stored pieces and reports progress to the game manager according to the
 * game mode.
 */
using UnityEngine;

public class TomatoManager : ThemaMgr
{
    public ThrowObject knife;
    private const int nMaxSlice = 2;
    private const int nMaxStore = 3;
    private int CurSlice;
    private int CurStore;

    public void OnSlice()
    {
        // Slices are counted up to 3. At 2 the count still increments, and at 3 it stops.
        if (CurSlice > nMaxSlice)
            return;

        CurSlice++;
        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            // In Study mode the second slice counts as success and finishes the knife's event.
            if (CurSlice == nMaxSlice)
            {
                Debug.Log("here maxslice..?");
                GameMgr.GetInstance().SuccessPlay();
                knife.FinishEvent();
            }
        }
        else
        {
            // In other modes every second slice resets the count and enables the collider on the
            // object named board_trigger.
            if (CurSlice == nMaxSlice)
            {
                CurSlice = 0;
                GameObject.Find("board_trigger").GetComponent<Collider>().enabled = true;
            }
        }
    }

    public void OnStore()
    {
        if (CurStore > nMaxStore)
            return;

        CurStore++;
        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            // The third stored piece shows the study result. In Free mode it counts as success and
            // shows the result, and other modes only count.
            if (CurStore == nMaxStore)
            {
                GameMgr.GetInstance().StudyResult();
            }
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            if (CurStore == nMaxStore)
            {
                GameMgr.GetInstance().Success();
                GameMgr.GetInstance().Result();
            }
        }
    }
}
