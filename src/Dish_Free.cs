/*
 * A throwable dish that may hold a steak. It keeps a trigger flag, shows a highlight effect, and
 * seasons the held steak when particles from objects tagged Prop hit it. SetTrigger passes its
 * flag on to the steak, and GetSuccess uses the steak's result when a steak is held. In Free mode,
 * a new pepper or salt hit on a triggered dish that then succeeds calls GameMgr.Result.
 */
using UnityEngine;

public class Dish_Free : ThrowObject
{
    public int nIdBread;           // 빵이 있는 경우 ID

    public bool isSteak;
    public bool isGlue;
    public bool isTrigger;

    public Steak_Free steak;

    [SerializeField]
    private GameObject objDishEffect;

    public Transform transMaterial;
    
    // 접시에 넣었을 경우 고기일 때 위치 보정
    public Vector3 vecPosDishToSteak;
    public Vector3 vecRotDishToSteak;

    public Dish_Free() : base()
    {
    }

    public override void Start()
    {
        base.Start();
    }

    public void SetTrigger(bool state)
    {
        isTrigger = state;

        // Only a dish flagged as steak, with a steak assigned, passes the flag on; otherwise only
        // the dish's own flag changes.
        if(isSteak && (steak != null))
        {
            steak.isTrigger = state;
        }
    }

    /// <summary>
    /// 음식 재료들을 접시 위에 올렸을 때의 색 표시
    /// </summary>
    /// <param name="state">true면 초록색, false면 기본색으로 색 변경</param>
    public void SetDishEffect(bool state)
    {
        objDishEffect.SetActive(state);

        // On a client in Classroom play mode, ReleaseSilsup runs after every highlight change,
        // whether it is switched on or off.
        if(!VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
        {
            ReleaseSilsup();
        }
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag.Equals("Prop") && isSteak && (steak != null))
        {
            if (other.name.Contains("Pepper"))
            {
                // Each seasoning is applied once per steak, so repeated particle hits do nothing
                // after the first, and Result is reached at most once through each branch.
                if (!steak.isPepper)
                {
                    steak.isPepper = true;

                    if (steak.objPepper != null)
                    {
                        steak.objPepper.SetActive(true);
                    }

                    // GetSuccess is checked after the flag is set, so the seasoning just added
                    // already counts.
                    if(VRConfig.gamemode == VRConfig.Gamemode.Free && isTrigger && GetSuccess())
                    {
                        GameMgr.GetInstance().Result();
                    }
                }
            }
            else if (other.name.Contains("Salt"))
            {
                if(!steak.isSalt)
                {
                    steak.isSalt = true;

                    if (steak.objSalt != null)
                    {
                        steak.objSalt.SetActive(true);
                    }

                    if (VRConfig.gamemode == VRConfig.Gamemode.Free && isTrigger && GetSuccess())
                    {
                        GameMgr.GetInstance().Result();
                    }
                }
            }
        }
    }

    public override bool GetSuccess()
    {
        // A held steak decides success; otherwise the ThrowObject base rule applies.
        if(isSteak && steak != null)
        {
            return steak.GetSuccess();
        }

        return base.GetSuccess();
    }
}
