/*
 * Tracks hit points for a damageable object and handles its death. Every ChangeHealth overload
 * adds the difference, caps the result at the maximum, and calls Die when it reaches 0 or below.
 * It then spawns a hurt effect facing the damage direction. Die scatters blood splatters along
 * that direction while avoiding walls, may drop extra spawns, leaves one corpse and reports the
 * score.
 */
using UnityEngine;


public class Health : MonoBehaviour
{
    [SerializeField] float m_MaxHealth;
    [SerializeField] float m_CurrentHealth;

    [SerializeField] GameObject m_HurtSpawn;
    

    [SerializeField] int m_ScoreWorth;
    [SerializeField] float m_MultiplierWorth;

    [SerializeField] int m_MinSplatters;
    [SerializeField] int m_MaxSplatters;
    [SerializeField] LayerMask m_Walls;

    [SerializeField] GameObject[] m_PossibleSpawns;
    [SerializeField] GameObject[] m_PossibleBloodSplatters;

    [SerializeField] GameObject m_Corpse;


    // Start is called before the first frame update
    void Start()
    {
        // The inspector's current health is replaced by the maximum at Start.
        m_CurrentHealth = m_MaxHealth;
    }

    /// <summary>
    /// Negative differences damage and positive ones heal. This overload passes multiplier 1 and
    /// multi-kill 10, which Die turns into the plain score worth.
    /// </summary>
    public void ChangeHealth(float difference, Vector2 damageDirection)
    {
        m_CurrentHealth += difference;

        if (m_CurrentHealth > m_MaxHealth)
        {
            m_CurrentHealth = m_MaxHealth;
        }
        

        if (m_CurrentHealth <= 0)
        {
            Die(damageDirection, 1, 10);
        }

        float angle = Mathf.Atan2(damageDirection.y, damageDirection.x) * Mathf.Rad2Deg;

        // Subtracting 90 degrees turns the effect so that its local up axis points along the
        // damage direction.
        Instantiate(m_HurtSpawn,transform.position, Quaternion.Euler(0f,0f,angle - 90));
    }

    public void ChangeHealth(float difference, Vector2 damageDirection, int multiplier)
    {
        m_CurrentHealth += difference;
        
        if (m_CurrentHealth > m_MaxHealth)
        {
            m_CurrentHealth = m_MaxHealth;
        }

        if (m_CurrentHealth <= 0)
        {
            Die(damageDirection, multiplier, 10);
        }

        float angle = Mathf.Atan2(damageDirection.y, damageDirection.x) * Mathf.Rad2Deg;

        Instantiate(m_HurtSpawn,transform.position, Quaternion.Euler(0f,0f,angle - 90));
    }
    
    public void ChangeHealth(float difference, Vector2 damageDirection, int multiplier, int mutliKill)
    {
        m_CurrentHealth += difference;
        
        if (m_CurrentHealth > m_MaxHealth)
        {
            m_CurrentHealth = m_MaxHealth;
        }

        if (m_CurrentHealth <= 0)
        {
            Die(damageDirection, multiplier, mutliKill);
        }

        float angle = Mathf.Atan2(damageDirection.y, damageDirection.x) * Mathf.Rad2Deg;

        Instantiate(m_HurtSpawn,transform.position, Quaternion.Euler(0f,0f,angle - 90));
    }


    protected virtual void Die(Vector2 damageDirection, int multiplier, int mutliKill)
    {
        float angle = Mathf.Atan2(damageDirection.y, damageDirection.x) * Mathf.Rad2Deg;

        // Integer Random.Range excludes its max, so the +1 makes m_MaxSplatters reachable; e.g. 2
        // and 4 give 2, 3 or 4.
        int randomNumber = Random.Range(m_MinSplatters, m_MaxSplatters + 1);
        int splatterCount = 0;

        for (int i = 0; i < multiplier; i++)
        {
            for (int j = 0; j < randomNumber; j++)
            {
                // A splatter is placed only when no wall lies within the random 0–2 unit ray along
                // the damage direction and a 0.5 by 0.5 box at its end touches no wall.
                float dist = Random.Range(0f, 2f);
                if (Physics2D.Raycast(transform.position, damageDirection, dist, m_Walls) == false)
                {
                    Vector3 spawnPos = transform.position + ((Vector3) damageDirection.normalized * dist);

                    if (Physics2D.OverlapBox(spawnPos, Vector2.one * 0.5f, 0, m_Walls) == false)
                    {
                        Instantiate(m_PossibleBloodSplatters[Random.Range(0, m_PossibleBloodSplatters.Length)],
                            spawnPos, Quaternion.Euler(0f, 0f, angle - 90));
                        splatterCount += 1;
                    }
                }
            }

            // Falls back to one splatter on the body when none could be placed.
            if (splatterCount == 0 && m_PossibleBloodSplatters.Length > 0)
            {
                Instantiate(m_PossibleBloodSplatters[Random.Range(0, m_PossibleBloodSplatters.Length)],
                    transform.position, Quaternion.Euler(0f, 0f, angle - 90));
            }

            foreach (var spawn in m_PossibleSpawns)
            {
                // Each possible spawn gets an independent 50% chance in every multiplier pass.
                if (Random.value > 0.5f)
                {
                    Instantiate(spawn, transform.position, Quaternion.identity);
                }
            }
        }
        Instantiate(m_Corpse, transform.position, Quaternion.identity);
        // Uses integer division: worth 100 with multi-kill 15 gives 150, and worth 5 with 15 gives
        // 7.
        GameManager.instance.ScoreScript.AddScore(m_ScoreWorth * mutliKill / 10, m_MultiplierWorth, transform.position);
    }
}
