/*
 * Spawns one prefab picked at random from m_PossibleSpawns at its own position after m_SpawnDelay
 * seconds, then destroys itself so the spawn happens only once.
 */
using UnityEngine;


public class LocalSpawner : MonoBehaviour
{
    [SerializeField] GameObject[] m_PossibleSpawns;
    [SerializeField] float m_SpawnDelay;
    

    float m_InitTime; 


    void Start()
    {
        m_InitTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > m_InitTime + m_SpawnDelay)
        {
            Instantiate(m_PossibleSpawns[Random.Range(0, m_PossibleSpawns.Length)], transform.position,
                Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
