/*
 * AI state that walks the agent through its patrol points in order, wrapping back to the first.
 */
using UnityEngine;

public class Patrol : AIState
{
    [SerializeField] private Transform[] m_PatrolPoints;
    [SerializeField] private int index;

    protected override void PerformBehaviour()
    {
        base.PerformBehaviour();

        // Arrival means coming within 0.5 units of a point 0.25 below the agent; e.g. three points
        // are visited 0, 1, 2, 0.
        if (Vector3.SqrMagnitude(m_PatrolPoints[index].position - (transform.position + Vector3.down * 0.25f)) < 0.25f)
        {
            index = (index + 1) % m_PatrolPoints.Length;
            m_AIAgent.NavAgent.SetDestination(m_PatrolPoints[index].position);
        }
    }

    public override void TriggerState()
    {
        base.TriggerState();
        m_AIAgent.NavAgent.SetDestination(m_PatrolPoints[index].position);
    }
}
