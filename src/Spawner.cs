/*
 * Spawns waves of m_ToSpawn every m_Interval seconds since level load. Each copy lands at a random
 * point within ±m_Width by ±m_Height of the spawner, and the wave size grows with the score. A
 * boss is spawned separately on its own interval and area.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ToSpawn;

    [SerializeField]
    private float m_Width;

    [SerializeField]
    private float m_Height;

    [SerializeField]
    private float m_Interval;

    [SerializeField]
    private float m_ScoreUnit;

    [SerializeField]
    private int m_EnemiesPerSpawn;

    private float m_TimeLastSpawned;


    [SerializeField]
    private GameObject m_ToSpawnBoss;

    [SerializeField]
    private float m_BossWidth;

    [SerializeField]
    private float m_BossHeight;

    [SerializeField]
    private float m_BossInterval;

    private float m_TimeBossLastSpawned;

    // Start is called before the first frame update
    void Start()
    {
        // The first wave comes at 4 + m_Interval seconds. The boss timer starts at 0, so the first
        // boss comes after m_BossInterval.
        m_TimeLastSpawned = 4.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeSinceLevelLoad > m_TimeLastSpawned + m_Interval)
        {
            m_TimeLastSpawned = Time.timeSinceLevelLoad;

            float scoreRatio = GameManager.instance.ScoreScript.CurrentScore / m_ScoreUnit;
            // Solves n(n+1)/2 = scoreRatio for n. A ratio of 6 gives (7 − 1) / 2 = 3, so 6
            // enemies, and a ratio of 10 gives 4, so 7 enemies.
            float value = (Mathf.Sqrt(8.0f * scoreRatio + 1.0f) - 1.0f) / 2.0f;
            m_EnemiesPerSpawn = 3 + Mathf.RoundToInt(value);

            for (int i = 0; i < m_EnemiesPerSpawn; i++)
            {
                Instantiate(m_ToSpawn, transform.position + new Vector3(Random.Range(-m_Width, m_Width), Random.Range(-m_Height, m_Height), 0.0f), Quaternion.identity);
            }
        }

        if (Time.timeSinceLevelLoad > m_TimeBossLastSpawned + m_BossInterval)
        {
            m_TimeBossLastSpawned = Time.timeSinceLevelLoad;

            Instantiate(m_ToSpawnBoss, transform.position + new Vector3(Random.Range(-m_BossWidth, m_BossWidth), Random.Range(-m_BossHeight, m_BossHeight), 0.0f), Quaternion.identity);
        }
    }
}
