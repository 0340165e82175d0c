/*
 * Theme manager for tomato juice; its only action asks the game manager to restart the juice step.
 */
using UnityEngine;

public class TomatoJuiceManager : ThemaMgr
{
    public void Reset_Juice()
    {
        GameMgr.GetInstance().Restart_Juice();
    }
}
