/*
 * Swaps hand models on the pinch-grab action of one controller. Pressing shows objHand[1] and
 * releasing shows objHand[0], so the array needs at least two entries, and exactly one model stays
 * visible after each change.
 */
using UnityEngine;
using Valve.VR;

public class HandEvent2 : MonoBehaviour
{
    public SteamVR_Input_Sources thisHand;
    public GameObject[] objHand;

    void InitHand()
    {
        for(int i = 0; i < objHand.Length; i++)
        {
            objHand[i].SetActive(false);
        }
    }

    void Update()
    {
        if(SteamVR_Input._default.inActions.GrabPinch.GetStateDown(thisHand))
        {
            InitHand();
            objHand[1].SetActive(true);
        }
      
        if(SteamVR_Input._default.inActions.GrabPinch.GetStateUp(thisHand))
        {
            InitHand();
            objHand[0].SetActive(true);
        }
    }
}
