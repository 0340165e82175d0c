/*
 * Builds a sandwich on a board layer by layer. In Study and Free, a Prop-tagged object whose name
 * matches the current layer is consumed, the matching hidden model under this object is shown, and
 * the step advances. Once every layer is shown, a particle and sound play and, outside Study, the
 * dish becomes throwable. In Test mode props are instead parented here and laid out without
 * checks. Progress lives in curStep, which AddProp, GetStep and the trigger share.
 */
using UnityEngine;

public class make_sandwich : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objProp;

    [SerializeField]
    private GameObject objParticleEffect;

    SandwichManager sandwich_manager;
    [SerializeField]
    dish_throw dish;

    /// <summary>
    /// Number of layers placed so far; it indexes both objProp and arrStrProp.
    /// </summary>
    int curStep;
    bool isFinish;
    /// <summary>
    /// Instance ID of the first bread placed in Test mode; 0 means none has been recorded yet.
    /// </summary>
    private int nIdBread = 0;

    /// <summary>
    /// The expected order of layers; curStep indexes it and objProp, whose layers past its end
    /// (the sauce) take no prop.
    /// </summary>
    string[] arrStrProp = {
        "bread",
        "Cabbage",
        "tomato",
        "Ham",
        "bread"
    };

    Vector3[] vecRotInfo = {
        new Vector3(90f,0f,0f),
        new Vector3(-90f,0f,0f)
    };

    private void Start()
    {
        Init();
    }

    public int GetStep()
    {
        return curStep;
    }

    /// <summary>
    /// Hides every layer model so the board starts empty, and finds the SandwichManager used after
    /// the first layer.
    /// </summary>
    void Init()
    {
        curStep = 0;
        for (int i = 0; i < objProp.Length; i++)
        {
            objProp[i].SetActive(false);
        }
        sandwich_manager = GameObject.Find("Cook_Sandwich").GetComponent<SandwichManager>();
    }

    /// <summary>
    /// Shows the model for the current step and then advances; the sandwich is done when curStep
    /// equals objProp.Length.
    /// </summary>
    public void AddProp()
    {
        objProp[curStep++].SetActive(true);

        if (objProp.Length == curStep)
        {
            isFinish = true;
            ShowParticle();
            if(VRConfig.gamemode != VRConfig.Gamemode.Study)
            {
                dish.Set_throwable();
            }
        }
    }

    /// <summary>
    /// CloseParticle turns the particle off again one second later.
    /// </summary>
    public void ShowParticle()
    {
        // 이펙트 사운드 재생코드
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
        objParticleEffect.SetActive(true);
        Invoke("CloseParticle", 1.0f);
    }

    private void CloseParticle()
    {
        objParticleEffect.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        GameObject other_obj = other.gameObject;
        if (other_obj.tag.Equals("Prop"))
        {
            if (VRConfig.gamemode != VRConfig.Gamemode.Test)
            {
                // Only the prop named for the current step is accepted; the wrong one costs a fail
                // but stays in the scene. After the last layer every further prop is a wrong one.
                if (curStep < arrStrProp.Length && other_obj.name.Contains(arrStrProp[curStep]))
                {
                    AddProp();

                    // In Study the last layer calls StudyResult instead of SuccessPlay.
                    if (VRConfig.gamemode == VRConfig.Gamemode.Study && isFinish)
                        GameMgr.GetInstance().StudyResult();
                    else
                        GameMgr.GetInstance().SuccessPlay();

                    if (other.GetComponent<ThrowObject>() != null)
                    {
                        other.GetComponent<ThrowObject>().FinishEvent();

                        // curStep 3 means the tomato layer was just placed, after which the hints
                        // from EffectOn_Many on "Cook_Sandwich" are switched off.
                        if (curStep == 3)
                            GameObject.Find("Cook_Sandwich").GetComponent<EffectOn_Many>().All_EffectOff();
                    }

                    // After the first bread (curStep 1), SandwichManager.Respawn is called.
                    if(curStep == 1)
                    {
                        sandwich_manager.Respawn();
                    }
                    Destroy(other.gameObject);
                }
                else
                {
                    GameMgr.GetInstance().FailPlay();
                }

                // Runs for both right and wrong props; the name is still readable because Destroy
                // takes effect at the end of the frame.
                if (VRConfig.isServer && VRConfig.playmode == VRConfig.Playmode.Classroom)
                    GameObject.Find("ClassServer").GetComponent<ClassServer>().ReleaseHand(other.gameObject.name);
            }
            else
            {
                // Test mode: known prop types are parented here, rotated and positioned through
                // GetPosition.
                stroage_props prop;
                prop = other_obj.GetComponent<stroage_props>();

                if (prop != null)
                {
                    switch (prop.prop.ToString())
                    {
                        case "Tomato":

                            other_obj.transform.SetParent(transform);
                            other_obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                            other_obj.transform.localPosition = GetPosition(prop.prop.ToString(), other_obj.transform.localPosition);


                            break;
                        case "Bread":

                            other_obj.transform.SetParent(transform);
                            other_obj.transform.localRotation = Quaternion.Euler(Vector3.right*90);
                            other_obj.transform.localPosition = GetPosition(prop.prop.ToString(), other_obj.transform.localPosition);

                            // The first bread's ID is stored. Any later, different bread sends
                            // ReleaseComponent_Interval with 0.5 to every ThrowObject under this
                            // board.
                            if (nIdBread == 0 || nIdBread == other_obj.gameObject.GetInstanceID())
                            {
                                nIdBread = other_obj.gameObject.GetInstanceID();
                            }
                            else
                            {
                                ThrowObject[] aThrows;
                                aThrows = GetComponentsInChildren<ThrowObject>();
                                for(int i=0; i<aThrows.Length; i++)
                                {
                                    aThrows[i].SendMessage("ReleaseComponent_Interval", 0.5f, SendMessageOptions.DontRequireReceiver);
                                }
                            }
                            break;
                        default:

                            other_obj.transform.SetParent(transform);
                            other_obj.transform.localRotation = Quaternion.Euler(Vector3.right*90);
                            other_obj.transform.localPosition = GetPosition(prop.prop.ToString(), other_obj.transform.localPosition);

                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only the placed prop's local height and sets x and z to zero, except that tomato gets
    /// z -0.05. For example, bread at (0.1, 0.02, 0.3) becomes (0, 0.02, 0).
    /// </summary>
    public Vector3 GetPosition(string props, Vector3 data)
    {
        Vector3 vecRet = Vector3.zero;


        vecRet.y = data.y;

        if (props.Equals("Tomato"))
        {
            vecRet.z = -0.05f;
        }

        return vecRet;
    }

}
