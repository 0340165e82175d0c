/*
 * Counts ladle scoops into a bowl and shows the matching fill stage, completing on the third
 * scoop. A ladle entering the trigger on a client calls DrawContents, and the public
 * Server_DrawContents runs the same steps. Both hide every stage in objComplete_Free, show the
 * stage at nCount, advance nCount and update the "n/3" label. On the third scoop the bowl is
 * marked successful and a completion sound and a one-second particle burst play. Study mode then
 * swaps in objComplete, while Free mode, once isTrigger is set, releases the bowl and asks GameMgr
 * for the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BowlEvent : ThrowObject
{
    [SerializeField]
    private GameObject objComplete;

    /// <summary>
    /// In Free mode the completion step releases the bowl and asks for a result only while this is
    /// true.
    /// </summary>
    public bool isTrigger = false; //터치 확인
    [SerializeField]
    private GameObject[] objComplete_Free;
    private GameObject objParticleEffect;
    private GameObject objUICanvas;
    [SerializeField]
    private TextMeshProUGUI textMsg;
    /// <summary>
    /// Scoops applied so far, starting at 0. It is also the index of the stage shown next, so it
    /// must stay below objComplete_Free.Length when a draw runs.
    /// </summary>
    private int nCount;
    /// <summary>
    /// Label format; after the third scoop it renders "3/3".
    /// </summary>
    private string strCount = "{0}/3";

    public override void Start()
    {
        base.Start();
        // Transform.Find with a plain name searches only direct children, so "UI" and
        // "ParticleEffect" must sit directly under this object or the .gameObject access throws.
        objUICanvas = this.gameObject.transform.Find("UI").gameObject;
        objParticleEffect = this.gameObject.transform.Find("ParticleEffect").gameObject;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders whose name contains "Ladle" count, and they must carry RamenLadleEvent or
        // the next call throws.
        if(other.gameObject.name.Contains("Ladle"))
        {
            RamenLadleEvent ladle = other.GetComponent<RamenLadleEvent>();     
            // The count check stops a fourth scoop from indexing past the stages, and server
            // instances never draw here.
            if(ladle.IsInTheBowlEvent() && nCount < objComplete_Free.Length && !VRConfig.isServer)
            {
                DrawContents();
                if(VRConfig.playmode == VRConfig.Playmode.Classroom)
                {
                    // In a classroom session the scoop is forwarded as switch code 6 with value 0.
                    GameMgr.GetInstance().SendSwitch(6, 0);
                }
            }
        }
    }

    public void Server_DrawContents()
    {
        for(int i = 0; i < objComplete_Free.Length; i++)
        {
            objComplete_Free[i].SetActive(false);
        }
        // The post-increment shows stage nCount and then advances it; with nCount at 1 this shows
        // stage 1 and the label reads "2/3".
        objComplete_Free[nCount++].SetActive(true);
        textMsg.text = string.Format(strCount, nCount);

        // Completion is tied to exactly 3 scoops, not to the array length.
        if(nCount == 3)
        {
            isSuccess = true;
            nFoodNum = 3;
            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);

            objParticleEffect.SetActive(true);
            // Invoke calls the method by name, so renaming CloseParticleEffect would silently stop
            // the one-second hide.
            Invoke("CloseParticleEffect", 1f);
            if(VRConfig.gamemode == VRConfig.Gamemode.Study)
            {
                for(int i = 0; i < objComplete_Free.Length; i++)
                {
                    objComplete_Free[i].SetActive(false);
                }
                objComplete.SetActive(true);
                NextEffect();
            }
            else if(VRConfig.gamemode == VRConfig.Gamemode.Free && isTrigger)
            {
                ReleaseComponent();
                if(!VRConfig.isServer)
                {
                    GameMgr.GetInstance().Result();
                }
            }
        }
    }

    private void DrawContents()
    {
        for(int i = 0; i < objComplete_Free.Length; i++)
        {
            objComplete_Free[i].SetActive(false);
        }
        objComplete_Free[nCount++].SetActive(true);
        textMsg.text = string.Format(strCount, nCount);

        if(nCount == 3)
        {
            isSuccess = true;
            nFoodNum = 3;
            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.Complete);

            objParticleEffect.SetActive(true);
            Invoke("CloseParticleEffect", 1f);
            if(VRConfig.gamemode == VRConfig.Gamemode.Study)
            {
                for(int i = 0; i < objComplete_Free.Length; i++)
                {
                    objComplete_Free[i].SetActive(false);
                }
                objComplete.SetActive(true);
                NextEffect();
            }
            else if(VRConfig.gamemode == VRConfig.Gamemode.Free && isTrigger)
            {
                ReleaseComponent();
                if(!VRConfig.isServer)
                {
                    GameMgr.GetInstance().Result();
                }
            }
        }
    }

    /// <summary>
    /// Runs one second after completion and hides the count label canvas along with the particles.
    /// </summary>
    public void CloseParticleEffect()
    {
        objParticleEffect.SetActive(false);
        objUICanvas.SetActive(false);
    }

    public bool GetInTheContents()
    {
        // Reports whether the finished model used in Study mode is showing.
        return objComplete.activeSelf;
    }

    /// <summary>
    /// True when any fill stage is active, that is, after at least one scoop. The local nCount here
    /// shadows the field.
    /// </summary>
    public bool GetInTheContents_Renew()
    {
        int nCount = 0;
        for(int i = 0; i < objComplete_Free.Length; i++)
        {
            if(objComplete_Free[i].activeSelf)
            {
                nCount++;
            }
        }

        if(nCount != 0)
            return true;

        return false;
    }
    
    public override void Reposit()
    {
        if(VRConfig.gamemode == VRConfig.Gamemode.Study)
        {
            base.Reposit();
        }
        else
        {
            base.Reposit();
        }
    }


    /// <summary>
    /// Reports failure, waits two seconds, removes this bowl and restarts the theme. Destroy takes
    /// effect at the end of the frame, so the following assignment still runs.
    /// </summary>
    IEnumerator PlayRestart()
    {
        GameMgr.GetInstance().Fail();

        yield return new WaitForSeconds(2f);

        if(gameObject != null)
        {
            Destroy(gameObject);
            isReposit = false;
        }

        GameMgr.GetInstance().RestartThema();
    }
}
