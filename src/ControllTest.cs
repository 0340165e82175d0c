/*
 * Holds a SteamVR hand source and an Animator; Update does nothing.
 */
using UnityEngine;
using Valve.VR;

public class ControllTest : MonoBehaviour
{
    public SteamVR_Input_Sources thisHand;
    public Animator anim;

    private void Update()
    {
    }
}
