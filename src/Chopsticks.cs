/*
 * Swaps between two chopstick models while a hand holds them: pressing that hand's Teleport action
 * shows one model and releasing shows the other. Pickup records the hand and turns the collider
 * off. Detach turns the collider back on and clears the hand, which stops the input polling.
 */
using Valve.VR;
using UnityEngine;

public class Chopsticks : ThrowObject {

    /// <summary>
    /// Any marks the not-held state that makes Update return early.
    /// </summary>
    private SteamVR_Input_Sources handType;
    [SerializeField] private GameObject[] objChopsticks;
    private Collider coll;

    private void Init() {
        for(int i = 0; i < objChopsticks.Length; i++) {
            objChopsticks[i].SetActive(false);
        }
    }

    public override void Start() {
        base.Start();
        coll = GetComponent<Collider>();
    }

    private void Update() {
        if(handType == SteamVR_Input_Sources.Any) {
            return;
        }

        if (SteamVR_Input._default.inActions.Teleport.GetStateDown(handType)) {
            Init();
            // Needs at least two entries in objChopsticks: index 1 is shown on press and index 0
            // on release.
            objChopsticks[1].SetActive(true);
        }

        if (SteamVR_Input._default.inActions.Teleport.GetStateUp(handType)) {
            Init();
            objChopsticks[0].SetActive(true);
        }
    }

    public override void OnPickHand(Valve.VR.InteractionSystem.Hand hand) {
        coll.enabled = false;
        handType = hand.handType;
        GameMgr.GetInstance().PickUp(gameObject, hand);
    }

    public override void OnDetachHand(Valve.VR.InteractionSystem.Hand hand) {
        coll.enabled = true;
        handType = SteamVR_Input_Sources.Any;
        GameMgr.GetInstance().DetachFromHand(gameObject, hand);
    }

}
