/*
 * Base class for a single enemy behaviour attached next to an AIAgent. On Start it registers with
 * the agent as a cycling state under its priority and, if flagged, as the agent's default or alert
 * state. While the state is active, Update runs the subclass's PerformBehaviour every frame. A
 * timed state also asks the agent to return to its default state once its duration has passed.
 */
using UnityEngine;

[RequireComponent(typeof(AIAgent))]
public class AIState : MonoBehaviour
{
    [SerializeField]
    private int m_StatePriority;

    [SerializeField]
    protected bool m_DefaultState;
    [SerializeField]
    protected bool m_DefaultAlertState;
    [SerializeField]
    protected bool m_TimedState;
    [SerializeField]
    protected float m_StateDuration;
    [SerializeField]
    protected float m_RetriggerHiatus;
    [SerializeField]
    protected bool m_CyclingBehaviour;

    protected float m_StartTime;

    [SerializeField]
    protected bool m_Active;
    protected AIState m_NextState;



    protected AIAgent m_AIAgent;

    public int Priority
    {
        get
        {
            return m_StatePriority;
        }
    }

    public enum AIStates
    {
        idle,
        graze,
        patrol,
        pursuePlayer,
        stunned,
        fireProjectile,
        meleeAttack,
        hide
    }

    protected virtual void Start()
    {
        m_AIAgent = GetComponent<AIAgent>();
        if (m_CyclingBehaviour)
        {
            m_AIAgent.AddAISTate(this, m_StatePriority);
        }
        m_Active = false;
        if (m_DefaultState)
        {
            m_AIAgent.DefaultState = this;
        }
        if (m_DefaultAlertState)
        {
            m_AIAgent.DefaultAlertState = this;
        }
    }

    protected virtual void Update()
    {
        if (m_Active)
        {
            PerformBehaviour();
            // A state triggered at 10 s with a 3 s duration makes the agent reset to its default
            // state once the time passes 13 s.
            if (m_TimedState && Time.time > m_StartTime + m_StateDuration)
            {
                m_AIAgent.ResetStates();
            }
        }
    }

    public virtual void TriggerState ()
    {
        m_Active = true;
        m_StartTime = Time.time;
    }

    /// <summary>
    /// Also records the state that should follow, which subclasses can read from m_NextState.
    /// </summary>
    public virtual void TriggerState (AIState nextState)
    {
        m_Active = true;
        m_StartTime = Time.time;
        m_NextState = nextState;
    }

    protected virtual void PerformBehaviour() { }

    public void DeactivateState()
    {
        m_Active = false;
    }
}
