/*
 * A shot whose motion comes from its Rigidbody2D. It despawns once it is farther than
 * m_MaxDistance from its spawn point or, for a lobbed shot, once its visual height drops below
 * zero. On trigger contact it ignores its source, "Ghost"-tagged colliders, and non-player
 * colliders when m_IgnoreOtherEnemies is set. Otherwise it hits when low enough or when the other
 * collider is on layer 9: it damages any Health, updates achievement tracking for player bullets,
 * and then despawns, keeps flying if it penetrates, or grows and stops colliding when it has hit
 * the player.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    [SerializeField]
    private float m_Damage;

    [SerializeField]
    private float m_MaxDistance;

    [SerializeField]
    private float m_UpwardsThrust;

    [SerializeField]
    private float m_FallSpeed;

    [SerializeField]
    private float m_Height;

    [SerializeField]
    private bool m_Lob;

    [SerializeField]
    private bool m_Penetrate;
    /// <summary>
    /// Counts layer-10 hits by a penetrating shot. The first adds to the bullet string, and the
    /// second and later count as penetrations.
    /// </summary>
    private int m_PenetrateCount;

    [SerializeField]
    private GameObject m_VisualObject;

    [SerializeField]
    private GameObject m_KilledPlayerIndicator;

    private Vector3 m_SpawnPoint;
    [SerializeField]
    private GameObject m_Explosion;

    [SerializeField]
    private GameObject m_PeneExplosion;

    [SerializeField]
    private GameObject m_Source;

    [SerializeField]
    private bool m_PlayerBullet;

    [SerializeField]
    private bool m_IgnoreOtherEnemies;

    [SerializeField]
    private LayerMask m_EnemyLayers;

    /// <summary>
    /// Squared distances avoid a square root each step. A max distance of 10 gives 100 here.
    /// </summary>
    private float m_SqrMaxDistance;
    private float m_SqrDistFromSpawnPoint;

    private float m_Ratio;

    // Start is called before the first frame update
    void Start()
    {
        m_SpawnPoint = transform.position;
        m_SqrMaxDistance = m_MaxDistance * m_MaxDistance;

        // Overwrites the serialized height with the visual's local y, so a lob starts from where
        // the visual sits.
        m_Height = m_VisualObject.transform.localPosition.y;
    }

    public void SetSourceObject(GameObject source)
    { 
        m_Source = source;
    }

    void FixedUpdate()
    {
        m_SqrDistFromSpawnPoint = (transform.position - m_SpawnPoint).sqrMagnitude;
        // At 6 units from spawn with max 10, this gives 36 / 100 = 0.36. The shot despawns when it
        // reaches 1.
        m_Ratio = m_SqrDistFromSpawnPoint / m_SqrMaxDistance;

        // A lobbed shot rises on its thrust, which gravity wears down, and lands when its height
        // drops below 0.
        if (m_Lob)
        {
            // With thrust 5, fall speed 10 and a step of 0.02, thrust becomes 4.8 and the height
            // rises by 0.096 this step.
            m_UpwardsThrust -= m_FallSpeed * Time.fixedDeltaTime;
            m_Height += m_UpwardsThrust * Time.fixedDeltaTime;
            Vector3 visualPosition = m_VisualObject.transform.localPosition;
            m_VisualObject.transform.localPosition = new Vector3(visualPosition.x, m_Height, visualPosition.z);
        }

        if (m_Ratio >= 1 || (m_Lob && m_Height < 0))
        {
            Despawn();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Contact with the object that fired the shot is skipped.
        if (other.gameObject != m_Source)
        {
            if (m_IgnoreOtherEnemies == true && other.tag != "Player")
            {

            }
            else
            {
                if (other.tag == "Ghost")
                {

                }
                else
                {
                    // A shot whose height is 1 or more passes over targets, except colliders on
                    // layer 9, which are hit at any height.
                    if (m_Height < 1.0f || other.gameObject.layer == 9)
                    {
                        if (m_Penetrate == true)
                        {
                            if (GameManager.instance.Achievements.Penetrate == true)
                            {
                                Instantiate(m_PeneExplosion, m_VisualObject.transform.position, Quaternion.identity);


                                //FIND NEARBY ENEMIES FOR A MULTI KILL
                                Collider2D[] colls = Physics2D.OverlapCircleAll(transform.position, 1.0f, m_EnemyLayers);
                                // Every collider on m_EnemyLayers within radius 1 takes 1 damage.
                                // The last argument is colls.Length * 15, so 3 enemies give 45.
                                if (colls.Length > 0)
                                {
                                    if (m_PlayerBullet)
                                    {
                                        GameManager.instance.Achievements.ResetTeleString(GameManager.instance.Player.transform.position);
                                        GameManager.instance.Achievements.AddBulletString(other.transform.position);
                                    }


                                    for (int i = 0; i < colls.Length; i++)
                                    {
                                        // The direction from the projectile to each enemy is
                                        // passed as its damage direction.
                                        Vector3 direction = (colls[i].transform.position - transform.position);
                                        colls[i].transform.gameObject.GetComponent<EnemyHealth>().ChangeHealth(-1.0f, direction, 3, colls.Length * 15);
                                    }
                                }
                            }

                            if (other.gameObject.layer == 10)
                            {
                                m_PenetrateCount++;

                                if (m_PenetrateCount > 1)
                                {
                                    GameManager.instance.Achievements.AddPenetration(GameManager.instance.Player.transform.position);
                                }
                                else
                                {
                                    GameManager.instance.Achievements.AddBulletString(other.transform.position);
                                }
                            }
                        }

                        if (other.gameObject.GetComponent<Health>())
                        {
                            // The projectile's current velocity serves as the damage direction.
                            other.gameObject.GetComponent<Health>().ChangeHealth(-m_Damage, GetComponent<Rigidbody2D>().velocity);

                            if (m_PlayerBullet)
                            {
                                GameManager.instance.Achievements.ResetTeleString(GameManager.instance.Player.transform.position);
                                GameManager.instance.Achievements.AddBulletString(other.transform.position);
                            }

                        }

                        // A shot that hits the player is not destroyed. It grows 1.5 times,
                        // disables its collider so no further triggers fire, and shows the
                        // indicator.
                        if (other.tag == "Player")
                        {
                            transform.localScale *= 1.5f;
                            GetComponent<CircleCollider2D>().enabled = false;
                            m_KilledPlayerIndicator.SetActive(true);
                        }
                        else if (other.gameObject.layer == 9)
                        {
                            // A player bullet hitting layer 9 resets the bullet string with this
                            // label before the shot despawns.
                            if (m_PlayerBullet)
                            {
                                GameManager.instance.Achievements.ResetBulletString(GameManager.instance.Player.transform.position, "Nothing :(");
                            }

                            Despawn();
                        }
                        else
                        {
                            // Non-penetrating shots stop at the first other hit. Penetrating shots
                            // keep flying.
                            if (m_Penetrate == false)
                            {
                                Despawn();
                            }
                        }
                    }
                }
            }
            
        }
    }

    private void Despawn()
    {
        // The explosion appears at the visual's position, which includes the lob height, not at
        // the root transform.
        Instantiate(m_Explosion, m_VisualObject.transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
