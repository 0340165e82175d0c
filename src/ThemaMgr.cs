/*
 * Turns on the hint for the current event object of a dish. Each ShowEffect overload takes that
 * dish's enum, whose int value indexes objTEvent, calls OnHint on the matching ThrowObject, and
 * calls ReleaseSilsup as well on online non-server clients. For the sandwich and both juices, the
 * tomato or pineapple value instead turns on every effect through the EffectOn_Many component on
 * this GameObject. Except on that branch, each call also stores the passed GameMgr.
 */
using UnityEngine;

public class ThemaMgr : MonoBehaviour
{
    /// <summary>
    /// One array serves every dish, so each dish enum's int values must line up with this array's
    /// order in the scene.
    /// </summary>
    public ThrowObject[] objTEvent;
    GameMgr gameMgr;

    public void ShowEffect(Cook_Steak obj, GameMgr gameMgr)
    {
        this.gameMgr = gameMgr;
        objTEvent[(int)obj].OnHint();
        if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
        {
            objTEvent[(int)obj].ReleaseSilsup();
        }
    }

    public void ShowEffect(Pre_Tomato obj, GameMgr gameMgr)
    {
        this.gameMgr = gameMgr;
        objTEvent[(int)obj].OnHint();
        if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
        {
            objTEvent[(int)obj].ReleaseSilsup();
        }
    }

    public void ShowEffect(Pre_Pineapple obj, GameMgr gameMgr)
    {
        this.gameMgr = gameMgr;
        objTEvent[(int)obj].OnHint();
        if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
        {
            objTEvent[(int)obj].ReleaseSilsup();
        }
    }

    public void ShowEffect(Cook_Sandwich obj, GameMgr gameMgr)
    {
        // 토마토는 껍질벗김~~~~!!!!
        if (obj == Cook_Sandwich.Tomato)
        {
            GetComponent<EffectOn_Many>().All_EffectOn();
        }
        else
        {
            this.gameMgr = gameMgr;

            // A missing bread entry is looked up under Props/Bread/bread and stored, so the search
            // runs only on the first call.
            if(obj == Cook_Sandwich.Bread && objTEvent[(int)obj] == null)
            {
                objTEvent[(int)obj] = gameObject.transform.Find("Props/Bread/bread").GetComponent<ThrowObject>();
            }

            objTEvent[(int)obj].OnHint();
            if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
            {
                objTEvent[(int)obj].ReleaseSilsup();
            }
        }
    }

    public void ShowEffect(Cook_Pineapple_Juice obj, GameMgr gameMgr)
    {
        // 파인애플은 예외처리,, 껍질벗김~~~~!!!!
        Debug.Log(obj);
        if (obj == Cook_Pineapple_Juice.Pineapple)
        {
            GetComponent<EffectOn_Many>().All_EffectOn();
            Debug.Log(obj);
        }
        else
        {
            this.gameMgr = gameMgr;
            objTEvent[(int)obj].OnHint();
            if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
            {
                objTEvent[(int)obj].ReleaseSilsup();
            }
        }
    }

    public void ShowEffect(Cook_Tomato_Juice obj, GameMgr gameMgr)
    {
        // 토마토는 껍질벗김~~~~!!!!
        if (obj == Cook_Tomato_Juice.Tomato)
        {
            Debug.Log("잘린 토마토!!");
            GetComponent<EffectOn_Many>().All_EffectOn();
        }
        else
        {
            this.gameMgr = gameMgr;
            objTEvent[(int)obj].OnHint();
            if (!VRConfig.isServer && VRConfig.playmode == (int)PlayMode.Online)
            {
                objTEvent[(int)obj].ReleaseSilsup();
            }
        }
    }
}
