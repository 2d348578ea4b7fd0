/*
 * Base weapon whose two Fire overloads play the regular or last-shot clip and record the source.
 * The clip goes through the weapon's own AudioSource when m_3DSound is set, or through the shared
 * SFX singleton at m_BulletVolume. Subclasses override Fire to spawn shots and call the base
 * first.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    protected Transform origin;

    [SerializeField]
    protected bool m_3DSound;

    [SerializeField]
    protected float m_BulletVolume;

    [SerializeField]
    protected AudioClip m_RegularBullet;

    [SerializeField]
    protected AudioClip m_LastBullet;

    [SerializeField]
    private float m_MinimumDistance;
    /// <summary>
    /// MinimumDistance and KickBackAmount are read-only views of inspector values.
    /// </summary>
    public float MinimumDistance { get { return m_MinimumDistance; } }

    [SerializeField]
    private float m_KickBackAmount;
    public float KickBackAmount { get { return m_KickBackAmount; } }

    GameObject m_Source;

    [SerializeField]
    private bool i;

    private AudioSource aud;

    private void Awake()
    {
        aud = GetComponent<AudioSource>();
    }

    public virtual void Fire(Vector2 direction, GameObject source)
    {
        if(m_3DSound)
        {
            // No volume argument is given here, so m_BulletVolume applies only to the SFX path.
            aud.PlayOneShot(m_RegularBullet);
        }
        else
        {
            SFX.instance.PlayFX(m_RegularBullet, m_BulletVolume);
        }

        m_Source = source;

        i = !i;
    }

    public virtual void Fire(Vector2 direction, GameObject source, bool lastBullet)
    {
        if(m_3DSound)
        {
            aud.PlayOneShot(m_LastBullet);
        }
        else
        {
            SFX.instance.PlayFX(m_LastBullet, m_BulletVolume);
        }

        m_Source = source;

        i = !i;
    }
}
