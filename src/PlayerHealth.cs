/*
 * Player version of Health whose Die runs at most once. It runs the base death logic, disables the
 * capsule collider and the child sprite renderer, records the time and triggers game over.
 */
using UnityEngine;

public class PlayerHealth : Health
{
    [SerializeField]
    private float m_RestartDelay;

    private float m_TimeDied;

    private bool m_Dead;
    public bool Dead { get { return m_Dead; } }


    // Update is called once per frame
    void Update()
    {
    }

    protected override void Die(Vector2 damageDirection, int multiplier, int mutliKill)
    {
        // Repeat hits after death do nothing, so game over is triggered a single time.
        if (Dead == false)
        {
            base.Die(damageDirection, multiplier, mutliKill);

            GetComponent<CapsuleCollider2D>().enabled = false;
            m_Dead = true;
            m_TimeDied = Time.time;
            GetComponentInChildren<SpriteRenderer>().enabled = false;

            GameManager.instance.GameOverScript.TriggerGameOver();
        }
    }
}
