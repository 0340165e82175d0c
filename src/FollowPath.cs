/*
 * Moves this object with a NavMeshAgent: Start sends it to a fixed goal point, and setting
 * isReverse from outside sends it back once to the position recorded in Awake.
 */
using UnityEngine;
using UnityEngine.AI;

public class FollowPath : MonoBehaviour
{
    Vector3 vecGoal = new Vector3(-0.58f, 0, -1.57f);
    Vector3 vecStart = Vector3.zero;

    private int m_nCurrentIndex;
    private float m_fMoveSpeed;

    private float m_fMinDistance;

    private bool m_bRun;

    public NavMeshAgent nv;

    public bool isReverse;
    void Awake()
    {
        m_fMoveSpeed = 1.0f;
        m_fMinDistance = 0.5f;
        vecStart = transform.position;
    }

    private void Start()
    {
        nv.SetDestination(vecGoal);
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before the call, so each request sets the return destination only
        // once.
        if(isReverse)
        {
            isReverse = false;
            nv.SetDestination(vecStart);
        }
    }

    void MoveTowardWaypoint()
    {
    }
}
