using UnityEngine;

/// <summary>
/// Pauses rather than stops the system, so live particles freeze in place. This happens once,
/// m_Delay seconds of scaled time after Start.
/// </summary>
public class StopParticlesAfterDelay : MonoBehaviour
{
    [SerializeField]
    private float m_Delay;

    private float m_SpawnTime;
    private bool m_Waiting;

    private ParticleSystem m_ParticleSystem;
    // Start is called before the first frame update
    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();

        m_SpawnTime = Time.time;
        m_Waiting = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(m_Waiting == true && Time.time > m_SpawnTime + m_Delay)
        {
            m_Waiting = false;
            m_ParticleSystem.Pause();
        }
    }
}
