/*
 * Deactivates its GameObject m_Delay seconds after each activation. OnEnable restarts the timer,
 * so a reactivated object gets the full delay again.
 */
using UnityEngine;

public class MakeInactiveAfterDelay : MonoBehaviour
{
    [SerializeField] float m_Delay;
    float m_TimeSpawned;

    private void OnEnable()
    {
        m_TimeSpawned = Time.time;
    }

    void Update()
    {
        if (Time.time > m_TimeSpawned + m_Delay)
        {
            this.gameObject.SetActive(false);
        }
    }
}
