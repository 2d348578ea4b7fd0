/*
 * Destroys its GameObject once m_Delay seconds of scaled game time have passed since Start.
 */
using UnityEngine;

public class DeleteAfterDelay : MonoBehaviour
{
    [SerializeField] float m_Delay;
    float m_TimeSpawned;

    void Start()
    {
        m_TimeSpawned = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > m_TimeSpawned + m_Delay)
        {
            Destroy(this.gameObject);
        }
    }
}
