/*
 * Holds the ramen visuals. AddProp reveals objSet entries one by one in RamenStep order, while
 * objContents holds portion models that AddProp_Free shows and MoveRamen removes one at a time.
 */
using UnityEngine;

public class RamenSet : MonoBehaviour {

    public enum RamenContents {
        Low,
        Middle,
        Full
    }

    public enum RamenStep {
        noodle,
        Spoon,
        Egg
    }

    private int           curStep;
    [SerializeField] private GameObject[]  objSet;
    [SerializeField] private GameObject[]  objContents;
    /// <summary>
    /// Starts at 3, so successive MoveRamen transfers hide objContents[2], [1] and [0]; it is never
    /// reset.
    /// </summary>
    private int           curContentsIdx = 3;

    public void InitProp_Free() {
        for(int i = 0; i < objContents.Length; ++i) {
            objContents[i].SetActive(false);
        }
    }

    public void AddProp_Free(RamenContents state) {
        InitProp_Free();
        objContents[(int)state].SetActive(true);
    }

    public bool AddProp(string name) {

        // Egg is never matched, so at most two objSet entries show. For example, AddProp("noodle")
        // shows objSet[0], and after that only a name containing "Spoon" matches.
        if(curStep >= (int)RamenStep.Egg) {
            return false;
        }

        if(name.Contains(((RamenStep)curStep).ToString())) {
            objSet[curStep++].SetActive(true);
            return true;
        }

        return false;
    }

    public bool MoveRamen(GameObject obj) {
        if(curStep <= 0) {
            return false;
        }
        RamenLadleEvent ladle = obj.GetComponent<RamenLadleEvent>();
        if (!ladle.GetInTheContents()) {
            ladle.InThePotEvent();
            // A ladle that stayed empty (on a client, one not held) takes no noodles.
            if (!ladle.GetInTheContents()) {
                return false;
            }
            objContents[--curContentsIdx].SetActive(false);
            // Because curStep is reset, the noodle and Spoon steps must be added again before the
            // next transfer.
            curStep = 0;
            return true;
        }
        return false;
    }

    public bool IsEmpty() {
        int count = 0;
        for (int i = 0; i < objContents.Length; ++i) {
            if (objContents[i].activeSelf) {
                count++;
            }
        }
        if (count >= 1) {
            return false;
        }
        return true;
    }
}
