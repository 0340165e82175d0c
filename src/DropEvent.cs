/*
 * A drop target that judges objects colliding with it. A base target sends back, through the
 * Reposit message, an object that is the manager's current moving object while the manager reports
 * moving status. Any other target accepts an object whose name is contained in its own name,
 * destroying it and disabling its collider, and sends every other object back. In Study mode each
 * outcome also calls SuccessPlay or FailPlay.
 */
using UnityEngine;

public class DropEvent : MonoBehaviour
{
    public bool isBase;
    protected bool isBaseCheck;

    private Renderer render;
    protected Collider coll;

    protected GameObject objEffect;

    protected virtual void Start()
    {
        render = GetComponent<Renderer>();
        coll = GetComponent<Collider>();

        Transform tran = gameObject.transform.Find("Effect");

        if(tran != null)
        {
            objEffect = tran.gameObject;
        }
        else
        {
            objEffect = null;
        }
    }

    private void Update()
    {
        // Refreshed every frame so collisions use the manager's current status.
        isBaseCheck = GameMgr.GetInstance().GetMoveObjStatus();
    }

    public virtual void OnHint()
    {
        objEffect.SetActive(true);
    }

    public virtual void HideEffect()
    {
        objEffect.SetActive(false);
    }

    /// <summary>
    /// 음식 재료들을 접시 위에 올렸을 때를 검사하는 코드
    /// </summary>
    /// <param name="collision">충돌한 대상의 정보</param>
    public virtual void OnCollisionEnter(Collision collision)
    {
        if(isBase)
        {
            if (isBaseCheck)
            {
                GameMgr gameMgr = GameMgr.GetInstance();

                if (collision.gameObject.name.Equals(gameMgr.GetMoveObject().name))
                {
                    // RequireReceiver logs an error if the colliding object has no Reposit method.
                    collision.transform.SendMessage("Reposit", SendMessageOptions.RequireReceiver);

                    if(VRConfig.gamemode == VRConfig.Gamemode.Study)
                    {
                        GameMgr.GetInstance().FailPlay();
                    }
                }
            }
        }
        else
        {
            // Example: a target named "Tomato_Drop" accepts an object named "Tomato"; the test is
            // a substring match.
            if (gameObject.name.Contains(collision.gameObject.name))
            {
                // With the collider off, this target judges no further drops after a success.
                coll.enabled = false;
                Destroy(collision.gameObject);

                if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                {
                    GameMgr.GetInstance().SuccessPlay();
                }
            }
            else
            {
                collision.transform.SendMessage("Reposit", SendMessageOptions.RequireReceiver);

                if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                {
                    GameMgr.GetInstance().FailPlay();
                }
            }
        }
    }
}
