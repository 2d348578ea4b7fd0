/*
 * AI state that makes an agent shoot the player after a flashing wind-up. Update checks every
 * frame whether the retrigger wait has passed and the player is both close and visible, and if so
 * asks the agent to jump to this state. PerformBehaviour then runs the flash and fires once the
 * wind-up time ends.
 */
using UnityEngine;

public class FireWeapon : AIState
{
    [SerializeField] private LayerMask canSee;
    [SerializeField] private float m_WindUpDuration;
    [SerializeField] private float m_FlashInterval;

    private float m_WindUpStart;
    private float m_FlashTimer;
    private float m_FlashValue;
    private bool m_WindingUp;

    protected override void Update()
    {
        base.Update();

        if (Time.time > m_StartTime + m_RetriggerHiatus &&
            MathUtils.CheckDistance2D(transform.position, m_AIAgent.Player.position,
                m_AIAgent.EquippedWeapon.MinimumDistance))
        {
            // The line is cast from half a unit below both positions and has to reach a
            // Player-tagged object first, so anything on canSee in between blocks it.
            var hit = Physics2D.Linecast(transform.position + Vector3.down / 2,
                m_AIAgent.Player.position + Vector3.down / 2, canSee);

            if (hit && hit.transform.tag == "Player")
            {
                if (m_AIAgent.SkipToState(this))
                {
                    // The wind-up starts only when the agent accepts the switch. The destination
                    // is set one unit toward the player.
                    m_AIAgent.NavAgent.SetDestination(transform.position + (m_AIAgent.Player.position - transform.position).normalized);
                    m_WindUpStart = Time.time;
                    m_FlashTimer = Time.time;
                    m_FlashValue = 1;
                    m_AIAgent.SR.material.SetFloat("_FlashAmount", m_FlashValue);
                }
            }
        }

    }

    protected override void PerformBehaviour()
    {
        base.PerformBehaviour();

        // The flash alternates between 1 and 0 every m_FlashInterval seconds.
        if (Time.time > m_FlashTimer + m_FlashInterval)
        {
            m_FlashTimer = Time.time;
            ToggleFlash();
        }

        if (Time.time > m_WindUpStart + m_WindUpDuration)
        {
            m_AIAgent.EquippedWeapon.Fire(m_AIAgent.Player.position - transform.position, m_AIAgent.VisualObject);
            m_AIAgent.ResetToAlertState();
            m_AIAgent.SR.material.SetFloat("_FlashAmount", 0);
        }
    }

    void ToggleFlash()
    {
        m_FlashValue = 1 - m_FlashValue;
        m_AIAgent.SR.material.SetFloat("_FlashAmount", m_FlashValue);
    }

    public override void TriggerState()
    {
        base.TriggerState();
        m_AIAgent.StateStatus = AIStates.fireProjectile;
    }
}
