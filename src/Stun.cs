/*
 * AI state that interrupts the agent for a stun duration reduced by m_StunResistance.
 */
using UnityEngine;

public class Stun : AIState
{

    float m_StunResistance;
    float m_StunStart;

    protected override void PerformBehaviour()
    {
        base.PerformBehaviour();
    }

    public void StartStun(float duration)
    {
        // E.g. a duration of 2 with resistance 0.25 gives 1.5.
        m_StateDuration = duration - duration * m_StunResistance;
        m_AIAgent.InterruptState(this, m_StateDuration);
        TriggerState();
    }

    public override void TriggerState()
    {
        base.TriggerState();

        m_AIAgent.StateStatus = AIStates.stunned;
    }
}
