/*
 * Fills a glass with juice when juice particles hit it. In Test mode the blender cup's color picks
 * a material and a food number, and objFillJuice is shown; in Study and Free modes the tomato or
 * pineapple juice object is chosen from the current theme. Update grows the visible juice object a
 * little each frame until its z scale reaches 1. GetSuccess reports whether objFillJuice is
 * showing, and Free mode asks for the result once the glass is filled and also marked isTray.
 */
using UnityEngine;
using MG2;

public class GlassCup : ThrowObject
{
    public GameObject t_juice;
    public GameObject p_juice;

    // 파티클
    private GameObject objParticleEffect;

    float time = 0;

    [SerializeField]
    Material[] matColor;
    [SerializeField]
    MeshRenderer meshRender;

    public GameObject objFillJuice; // 주스보여야함.
    public bool isFill = false;

    public bool isTray = false; // 그릇에 닿음?

    // 색 설정 후 몇 번째 값인지
    private int nColorIdx = -1;

    public override void Start()
    {
        base.Start();
        objParticleEffect = transform.Find("ParticleEffect").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            time += Time.deltaTime;
            if (objFillJuice.activeSelf)
            {
                if (objFillJuice.transform.localScale.z < 1f)
                {
                    // Each frame adds 0.03 to z, so from 0 it passes 1 on the 34th frame; growth
                    // depends on the frame count, not on time.
                    objFillJuice.transform.localScale += new Vector3(0.01f, 0.01f, 0.03f);
                    time = 0;
                }
            }
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            time += Time.deltaTime;
            if (p_juice.activeSelf)
            {
                if (p_juice.transform.localScale.z < 1f)
                {
                    p_juice.transform.localScale += new Vector3(0.01f, 0.01f, 0.03f);
                    time = 0;
                    // The return makes tomato juice wait while pineapple juice is still growing.
                    return;
                }
            }

            if (t_juice.activeSelf)
            {
                if (t_juice.transform.localScale.z < 1f)
                {
                    t_juice.transform.localScale += new Vector3(0.01f, 0.01f, 0.03f);
                    time = 0;
                }
            }
        }
    }

    // 0:토마토 주스 1: 파인애플 주스
    public void Set_Juice(int color_idx)
    {
        Debug.Log("주스 따르기1");
        if (VRConfig.gamemode == VRConfig.Gamemode.Test)
        {
            nColorIdx = color_idx;

            meshRender.material = matColor[nColorIdx];

            // Color index 2 gets food number -1, which GetTrayObject never matches because it
            // skips order -1; other indices become the food number directly.
            if (nColorIdx == 2)
                nFoodNum = -1;
            else
                nFoodNum = nColorIdx;

            objFillJuice.SetActive(true);

            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
        }
        else if (VRConfig.gamemode == VRConfig.Gamemode.Free)
        {
            // Index 0 shows tomato juice and any other value shows pineapple; the glass is
            // destroyed after 2 seconds through DestroyObject, which also clears the tray flag.
            switch (color_idx)
            {
                case (0):
                    {
                        t_juice.SetActive(true);
                        break;
                    }
                default:
                    {
                        p_juice.SetActive(true);
                        break;
                    }
            }

            Invoke("DestroyObject", 2f);
        }
    }

    public void Set_juice()
    {
        Debug.Log("주스 따르기2");
        // Themes other than the two juice themes leave both juice objects hidden.
        switch (GameMgr.GetInstance().nCurThemaNo)
        {
            case (int)ThemaInfo.Cook_Tomato_Juice:
                {
                    t_juice.SetActive(true);
                    break;
                }
            case (int)ThemaInfo.Cook_Pineapple_Juice:
                {
                    p_juice.SetActive(true);
                    break;
                }
        }
    }

    public void DestroyObject()
    {
        GameMgr.GetInstance().SetTray(false);

        Destroy(gameObject);
    }

    public override bool GetSuccess()
    {
        // Success depends only on objFillJuice, which only Test mode shows.
        if (objFillJuice.activeSelf)
        {
            return true;
        }

        return false;
    }

    public bool GetComplete()
    {
        if (isFill && isTray)
            return true;

        return false;
    }

    public bool GetPineapple()
    {
        return p_juice.activeSelf;
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.gameObject.tag.Equals("Prop"))
        {
            if (other.name.Contains("Juice"))
            {
                // isFill makes only the first juice hit fill the glass.
                if (!isFill)
                {
                    if (VRConfig.gamemode == VRConfig.Gamemode.Test)
                    {
                        isFill = true;
                        blender_cup blenderCup = other.transform.parent.GetComponent<blender_cup>();
                        if (blenderCup != null)
                        {
                            // The RED phase gives tomato juice, and every other color gives
                            // pineapple.
                            switch (blenderCup.trigger.nColorIdx)
                            {
                                case (int)PHASE.RED:
                                    {
                                        Set_Juice(0);
                                        break;
                                    }
                                default:
                                    {
                                        Set_Juice(1);
                                        break;
                                    }
                            }
                        }

                        other.transform.parent.SendMessage("SetEmpty", true, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
                    {
                        // On the server a juice hit does nothing here, and isFill stays false.
                        if (VRConfig.isServer)
                            return;

                        if (VRConfig.playmode == VRConfig.Playmode.Classroom)
                        {
                            GameMgr.GetInstance().SendSwitch(11);
                        }
                        isFill = true;

                        Set_juice();

                        if (VRConfig.gamemode == VRConfig.Gamemode.Study)
                        {
                            GameMgr.GetInstance().SuccessPlay();
                        }
                        else if(VRConfig.gamemode == VRConfig.Gamemode.Free && GetComplete())
                        {
                            GameMgr.GetInstance().Result();
                        }

                        if (VRConfig.gamemode == VRConfig.Gamemode.Study || VRConfig.gamemode == VRConfig.Gamemode.Free)
                        {
                            // 컵은 찾아서 FinishEven같은 f가 있으면 t로 변경.
                            other.transform.parent.SendMessage("SetEmpty", true, SendMessageOptions.DontRequireReceiver); // 생성 : true, 삭제 : false
                            other.transform.parent.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }
}
