/*
 * Spoon prop carrying soup, shown by objSoup being active. InThePotParticleEvent starts a
 * one-second pour once per fill. After the pour, Study adds the Spoon step to the ramen and
 * finishes the event, while Test swaps the pot water material. Returning the spoon empties it, and
 * an immediate return refills it and allows another pour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpoonEvent : ThrowObject {
    [SerializeField] private GameObject objSoup;
    [SerializeField] private GameObject objParticle;
    [SerializeField] private DropPotEvent pot;
    [SerializeField] private RamenSet objRamen;
    [SerializeField] private GameObject objWater;
    private bool isDrawParticle;

    public override void Start() {
        base.Start();
    }

    public void InTheSoupEvent() {
    }

    IEnumerator DrawParticle() {
        objParticle.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        objParticle.SetActive(false);
        // Soup is checked after the wait, so a spoon emptied meanwhile produces no result.
        if (objSoup.activeSelf) {
            if(VRConfig.gamemode == VRConfig.Gamemode.Study) {
                objSoup.SetActive(false);
                // AddProp fails until the noodle step is done; in that case the soup is used up
                // with no success.
                if (objRamen.AddProp("Spoon")) {
                    objWater.SetActive(false);
                    FinishEvent();
                    pot.HideEffect();
                    GameMgr.GetInstance().SuccessPlay();
                }
            }
            else if(VRConfig.gamemode == VRConfig.Gamemode.Test) {
                objSoup.SetActive(false);
                pot.meshWater.material = pot.matArrWater[(int)DropPotEvent.WaterState.Ramen_Water];
            }
        }
    }

    public void InThePotEvent() {
        Debug.Log("IntePot");
        if (objSoup.activeSelf) {
            objSoup.SetActive(false);
            FinishEvent();
        }
    }

    public void InThePotParticleEvent() {
        Debug.Log("InthePotParticle");
        // isDrawParticle stays set until ImmediatelyReposit, which allows one pour per fill.
        if (!isDrawParticle) {
            if (objSoup.activeSelf) {
                isDrawParticle = true;
                StartCoroutine("DrawParticle");
            }
        }
    }

    public override void Reposit() {
        if(objSoup.activeSelf) {
            objSoup.SetActive(false);
        }
        base.Reposit();
    }

    public override void ImmediatelyReposit() {
        base.ImmediatelyReposit();
        if (!objSoup.activeSelf) {
            objSoup.SetActive(true);
        }
        isDrawParticle = false;
    }
}
