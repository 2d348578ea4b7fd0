/*
 * Adds destruction of the container object after the base death effects, corpse and score.
 */
using UnityEngine;


public class EnemyHealth : Health
{
    [SerializeField] GameObject m_Container;
    protected override void Die(Vector2 damageDirection, int multiplier, int mutliKill)
    {
        base.Die(damageDirection, multiplier, mutliKill);
        Destroy(m_Container);
    }
}
