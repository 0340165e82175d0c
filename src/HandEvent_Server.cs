/*
 * Swaps the shown hand model by hiding every object in objHand, then showing entry 1 on grip or
 * entry 0 on release.
 */
using UnityEngine;
using Valve.VR;

public class HandEvent_Server : MonoBehaviour
{
    public SteamVR_Input_Sources thisHand;
    public GameObject[] objHand;

    [SerializeField] private Hand handsType = Hand.Left;

    private void Awake()
    {
        
    }
    private enum Hand { Left = 0, Right = 1 }

    private void InitHand()
    {
        for(int i = 0; i < objHand.Length; i++)
        {
            objHand[i].SetActive(false);
        }
    }
    

    /// <summary>
    /// objHand must hold at least two entries, and hiding all of them first leaves only the chosen
    /// one active.
    /// </summary>
    public void OnGrip()
    {
        InitHand();
        objHand[1].SetActive(true);
    }
    public void OnRelease()
    {
        InitHand();
        objHand[0].SetActive(true);
    }
}
