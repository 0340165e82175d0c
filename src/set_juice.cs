/*
 * Cup that fills with juice. The first hit from a particle of a Prop-tagged object whose name
 * contains Juice shows the juice for the current theme, plays a completion sound and effect, tells
 * the pourer's parent that it is empty and finished, and reports success or the result by game
 * mode. Update grows the active juice until its z scale reaches 1. Set_Juice(int) shows a juice by
 * type, and after 2 s it turns the tray off and destroys the cup.
 */
using UnityEngine;

public class set_juice : MonoBehaviour
{
    public GameObject t_juice;
    public GameObject p_juice;
    private float time;
    private bool isFill;
    private GameObject objParticleEffect;

    private void Start()
    {
        // Requires a child named ParticleEffect; Start throws without it.
        objParticleEffect = gameObject.transform.Find("ParticleEffect").gameObject;
    }
    public void Set_Juice(int type)
    {
        // Type 0 shows tomato juice, and any other value shows pineapple juice.
        switch (type)
        {
            case 0:
                t_juice.SetActive(true);
                break;
            case 1:
            default:
                p_juice.SetActive(true);
                break;
        }
        Invoke("DestroyObject", 2f);
  
    }

    public void DestroyObject()
    {
        GameMgr.GetInstance().SetTray(false);
        Destroy(gameObject);
    }

    public void Set_juice()
    {
        Debug.Log("set_juice.cs call??");
        // Any theme other than the two juices leaves both hidden but still plays the effect.
        switch (GameMgr.GetInstance().nCurThemaNo)
        {
            case (int)ThemaInfo.Cook_Tomato_Juice:
                t_juice.SetActive(true);
                break;
            case (int)ThemaInfo.Cook_Pineapple_Juice:
                p_juice.SetActive(true);
                break;
        }
        ShowParticle();    
    }

    public void ShowParticle()
    {
        GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);
        objParticleEffect.SetActive(true);
        // The effect is hidden again 1 s later.
        Invoke("CloseParticleEffect", 1f);
    }

    public void CloseParticleEffect()
    {
        objParticleEffect.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        // Pineapple is grown first, and the return skips tomato on that frame. Growth is per
        // frame: starting from z 0, it takes 34 steps (33 × 0.03 = 0.99 < 1, then 1.02).
        if (p_juice.activeSelf)
            if (p_juice.transform.localScale.z < 1)
            {
                p_juice.transform.localScale += new Vector3(0.01f, 0.01f, 0.03f);
                time = 0f;
                return;
            }
        if (t_juice.activeSelf)
            if (t_juice.transform.localScale.z < 1)
            {
                t_juice.transform.localScale += new Vector3(0.01f, 0.01f, 0.03f);
                time = 0f;
            }
    }

    private void OnParticleCollision(GameObject other)
    {
        // isFill makes the fill happen only once, however many particles hit.
        if (other.gameObject.tag.Equals("Prop") && other.name.Contains("Juice") && !isFill)
        {
            isFill = true;
            Set_juice();
            // DontRequireReceiver means a parent without these methods causes no error.
            other.transform.parent.SendMessage("SetEmpty", true, SendMessageOptions.DontRequireReceiver);
            other.transform.parent.SendMessage("FinishEvent", SendMessageOptions.DontRequireReceiver);
            if (VRConfig.gamemode == VRConfig.Gamemode.Study)
            {
                GameMgr.GetInstance().SuccessPlay();
            }
            else if (VRConfig.gamemode == VRConfig.Gamemode.Free)
            {
                GameMgr.GetInstance().Result();
            }
        }
    }
}
