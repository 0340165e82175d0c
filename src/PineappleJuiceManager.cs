/*
 * Restarts the juice step through GameMgr's Restart_Juice; the spill handler in obi_collision
 * calls it.
 */
using UnityEngine;

public class PineappleJuiceManager : ThemaMgr
{
    public void Reset_Juice()
    {
        
        GameMgr.GetInstance().Restart_Juice();
    }
}
