/*
 * Weapon that fires by letting the base class play the sound and record the source. It then spawns
 * a projectile at origin, pushes it along the direction with force m_Force and tells the
 * projectile its shooter so that it ignores it. The three-argument overload does the same with
 * m_LastProjectile.
 */
using UnityEngine;

public class ProjectileGun : Weapon
{
    [SerializeField]
    private GameObject projectile;

    [SerializeField]
    private GameObject m_LastProjectile;

    [SerializeField]
    private float force;

    public override void Fire(Vector2 direction, GameObject source)
    {
        base.Fire(direction, source);

        GameObject projectileInstantiated = Instantiate(projectile, origin.position, Quaternion.identity);
        // Normalizing the direction makes the push the same whatever the length of the aim vector.
        projectileInstantiated.GetComponent<Rigidbody2D>().AddForce(direction.normalized * force);
        projectileInstantiated.GetComponent<Projectile>().SetSourceObject(source);
    }

    public override void Fire(Vector2 direction, GameObject source, bool lastBullet)
    {
        base.Fire(direction, source, true);

        GameObject proj = Instantiate(m_LastProjectile, origin.position, Quaternion.identity);
        proj.GetComponent<Rigidbody2D>().AddForce(direction.normalized * force);
        proj.GetComponent<Projectile>().SetSourceObject(source);
    }
}
