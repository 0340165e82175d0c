/*
 * Builds a sandwich in stages: each accepted ingredient shows the next model in objProp, spawns a
 * short effect and advances GameMgr's step. Most ingredients count only when dropped rather than
 * held, and are then destroyed; the one expected at step 5 counts only while something is held and
 * is kept. A wrong drop calls FailPlay, and once the last model is shown nothing more is accepted.
 */
using UnityEngine;

public class Sandwich : MonoBehaviour
{
    [SerializeField]
    private GameObject[] objProp;

    /// <summary>
    /// Index of the next model to show and of the expected name in arrStrProp; Init leaves it at 1,
    /// with the first bread already shown.
    /// </summary>
    private int curStep = 0;

    private string[] arrStrProp = new string[]{ "bread", "Cabbage", "Ham", "tomato", "Cheese", "Source", "bread" };

    private bool isFinish = false;

    [SerializeField]
    private GameObject[] objArrEffect;
    public Vector3 vecEffectPos;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    private void Init()
    {
        curStep = 0;

        for (int i=0; i<objProp.Length; i++)
        {
            objProp[i].SetActive(false);
        }
        objProp[curStep++].SetActive(true);
    }

    private void ShowEffect()
    {
        // 이펙트 띄우기
        GameObject objEffect = null;
        if (isFinish)
        {
            objEffect = Instantiate(objArrEffect[1], this.transform);
		}
        else
        {
			objEffect = Instantiate(objArrEffect[0], this.transform);
		}

        objEffect.transform.localPosition = vecEffectPos;
        Destroy(objEffect, 1f);
    }

    private void AddProp()
    {
        // At step 5 the previous model is hidden, so the new one takes its place instead of both
        // showing.
        if (curStep == 5)
        {
            objProp[curStep - 1].SetActive(false);
        }
        objProp[curStep++].SetActive(true);

        if (objProp.Length == curStep)
        {
            // 샌드위치 완성!
            isFinish = true;
        }

        ShowEffect();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (isFinish) return;

        GameObject obj = other.gameObject;

        // 손에 놓았을 때만 들어가야 함
        if(!GameMgr.GetInstance().GetAttachObj())
        {
            if (obj.tag.Equals("Prop"))
            {
                if (obj.name.Contains(arrStrProp[curStep]))
                {
                    if (curStep == 5) return;

                    AddProp();
                    // curStep has already been increased, so the first ingredient (Cabbage,
                    // curStep going from 1 to 2) reports step 5.
                    GameMgr.GetInstance().NextStep(curStep + 3);
                    
                    Destroy(other.gameObject);
                }
                else
                {
                    GameMgr.GetInstance().FailPlay();
                }
            }
            else
            {
                GameMgr.GetInstance().FailPlay();
            }
        }
        else
        {
            // 패티는 손에서 직접 놓아야 들어간다
            if(GameMgr.GetInstance().GetAttachObj() && obj.tag.Equals("Prop") && obj.name.Contains(arrStrProp[curStep]))
            {
                if (curStep != 5) return;

                AddProp();
                GameMgr.GetInstance().NextStep(curStep + 3);
            }
        }
    }
}
