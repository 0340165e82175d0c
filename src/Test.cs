/*
 * On start, calls SetDestination on the guest's nv member with the fourth entry of vecGoal.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class Test : MonoBehaviour
{
    [SerializeField]
    private Guest guest;

    void Start()
    {
        guest.nv.SetDestination(guest.vecGoal[3]);
    }

}
