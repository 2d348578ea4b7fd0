/*
 * AI state that chases the player by re-pathing to the player's position every
 * m_PathUpdateInterval seconds. It resets the agent's states once the player has been out of sight
 * longer than m_StateDuration.
 */
using UnityEngine;

public class PursuePlayer : AIState
{
    [SerializeField] private float m_PathUpdateInterval;
    [SerializeField] private float m_MinimumChaseTime;

    [SerializeField] private float m_PathLastUpdated;
    [SerializeField] private float m_LastSawPlayer;

    [SerializeField] private LayerMask canSee;

    protected override void PerformBehaviour()
    {

        if (Time.time > m_PathLastUpdated + m_PathUpdateInterval)
        {
            m_AIAgent.NavAgent.SetDestination(m_AIAgent.Player.position);
            m_PathLastUpdated = Time.time;
        }

        var hit = Physics2D.Linecast(transform.position + Vector3.down / 2, m_AIAgent.Player.position + Vector3.down / 2,
            canSee);

        // Only a line that reaches a Player-tagged object refreshes the last-seen time, so
        // anything on canSee in between blocks it.
        if (hit && hit.transform.tag == "Player")
        {
            m_LastSawPlayer = Time.time;
        }

        if (Time.time > m_LastSawPlayer + m_StateDuration)
        {
            m_AIAgent.ResetStates();
        }
    }

    public override void TriggerState()
    {
        base.TriggerState();
        m_AIAgent.StateStatus = AIStates.pursuePlayer;
    }
}
