/*
 * Drives an enemy's behaviour by keeping one active AIState at a time on an object that also
 * carries a PolyNavAgent. AIState components register themselves in their Start as the default
 * state, the alert state or a prioritised cycling state, and a quarter second after this
 * component's Start the default state is triggered. Other code switches states through
 * SkipToState, InterruptState, ResetStates and ResetToAlertState, each of which deactivates the
 * current state before another takes over. An interrupt starts a timed lock during which only
 * states with a lower priority number can take over, and Update ends the lock by returning to the
 * default state.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(PolyNavAgent))]
public class AIAgent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_VisualObject;
    SpriteRenderer sr;

    [SerializeField]
    private AIState m_CurrentActiveState;
    [SerializeField]
    private AIState m_DefaultState;
    [SerializeField]
    private AIState m_DefaultAlertState;

    AIState.AIStates m_StateStatus;

    PolyNavAgent m_NavAgent;

    int index;

    /// <summary>
    /// Lock data set by InterruptState: while m_Locked is true, m_InterruptingState holds the state
    /// that took over, and the lock lasts m_LockDuration seconds counted from m_LockStart.
    /// </summary>
    bool m_Locked;
    float m_LockStart;
    float m_LockDuration;
    AIState m_InterruptingState;

    [SerializeField]
    GameObject m_Weapon;
    Weapon m_WeaponScript;

    Stun m_Stun;
    bool m_Stunnable;

    /// <summary>
    /// Keyed by priority number, so each number holds exactly one state, and AddAISTate moves a
    /// clashing state to the next free number.
    /// </summary>
    private Dictionary<int, AIState> m_StatePriorities = new Dictionary<int, AIState>();
    private List<AIState> SortedAIStates = new List<AIState>();

    protected Transform m_Player;

    float m_AwakeTime;
    bool m_Initialized;

    public GameObject VisualObject
    {
        get
        {
            return m_VisualObject;
        }
    }

    public SpriteRenderer SR
    {
        get
        {
            return sr;
        }
    }
    public AIState DefaultState
    {
        set
        {
            m_DefaultState = value;
        }
    }
    public AIState DefaultAlertState
    {
        set
        {
            m_DefaultAlertState = value;
        }
    }
    public AIState.AIStates StateStatus
    {
        get
        {
            return m_StateStatus;
        }
        set
        {
            m_StateStatus = value;
        }
    }

    public PolyNavAgent NavAgent
    {
        get
        {
            return m_NavAgent;
        }
    }

    public bool Locked
    {
        get
        {
            return m_Locked;
        }
    }
    public Weapon EquippedWeapon
    {
        get
        {
            return m_WeaponScript;
        }
    }

    public Transform Player
    {
        get
        {
            return m_Player;
        }
    }

    void Start()
    { 
        m_NavAgent = GetComponent<PolyNavAgent>();
        if(m_Weapon)
        {
            m_WeaponScript = m_Weapon.GetComponent<Weapon>();
        }
        sr = m_VisualObject.GetComponent<SpriteRenderer>();

        if(GetComponent<Stun>())
        {
            m_Stun = GetComponent<Stun>();
            m_Stunnable = true;
        }

        m_Player = GameManager.instance.Player.transform;
        m_AwakeTime = Time.time;
    }

    private void Update()
    {
        // Waits 0.25 s before the first state so that AIState components, whose Start assigns
        // DefaultState, have had time to register before it is triggered.
        if(!m_Initialized && Time.time > m_AwakeTime+0.25f)
        {
            Initialize();
        }

        // Once the lock has run its duration, the interrupting state ends and the agent returns to
        // its default state.
        if(m_Locked && Time.time > m_LockStart + m_LockDuration)
        {
            m_Locked = false;
            m_InterruptingState.DeactivateState();
            ResetStates();
        }
    }

    /// <summary>
    /// Recurses upward until it finds a free key: with 2 and 3 already taken, a state added at 2
    /// ends up at 4.
    /// </summary>
    public void AddAISTate (AIState state, int priority)
    {
        if (m_StatePriorities.ContainsKey(priority))
        {
            AddAISTate(state, priority + 1);
        }
        else
        {
            m_StatePriorities.Add(priority, state);
        }
    }

    void Initialize()
    {
        m_Initialized = true;
        m_CurrentActiveState = m_DefaultState;
        m_CurrentActiveState.TriggerState();
    }

    /// <summary>
    /// Appends the registered states to SortedAIStates in ascending key order, lowest priority
    /// number first.
    /// </summary>
    void SortStateList ()
    {
        var states = m_StatePriorities.Keys.ToArray();
        var sorted = states.OrderBy(key => key).ToArray();

        foreach (var num in sorted)
        {
            SortedAIStates.Add(m_StatePriorities[num]);
        }
    }

    public bool SkipToState (AIState toSkipTo)
    {
        // A lower Priority number outranks a higher one: during a lock by a priority-3 interrupt,
        // a priority-1 state gets through and a priority-3 state is refused. The lock check comes
        // first, so m_InterruptingState is only read while a lock is in place.
        if(!m_Locked || (toSkipTo.Priority < m_InterruptingState.Priority))
        {
            // With no current state, nothing switches and the method returns false.
            if (m_CurrentActiveState)
            {
                m_CurrentActiveState.DeactivateState();
                m_CurrentActiveState = toSkipTo;
                m_CurrentActiveState.TriggerState();

                return true;
            }         
        }
        return false;
    }

    /// <summary>
    /// Only deactivates the current state and starts the lock. Update later ends the lock by
    /// deactivating interruptingState and calling ResetStates.
    /// </summary>
    public bool InterruptState(AIState interruptingState, float lockDuration)
    {
        if(!m_Locked || (interruptingState.Priority < m_InterruptingState.Priority))
        {
            m_CurrentActiveState.DeactivateState();
            m_InterruptingState = interruptingState;
            m_Locked = true;
            m_LockStart = Time.time;
            m_LockDuration = lockDuration;

            return true;
        }

        return false;
    }

    public void ResetStates ()
    {
        m_CurrentActiveState.DeactivateState();
        m_CurrentActiveState = m_DefaultState;
        m_CurrentActiveState.TriggerState();
    }

    public void ResetToAlertState ()
    {
        m_CurrentActiveState.DeactivateState();
        m_CurrentActiveState = m_DefaultAlertState;
        m_CurrentActiveState.TriggerState();
    }

    /// <summary>
    /// Does nothing on agents without a Stun component, because Start sets m_Stunnable only when it
    /// finds one.
    /// </summary>
    public void Stun (float duration)
    {
        if(m_Stunnable)
        {
            m_Stun.StartStun(duration);
        }
    }
}
