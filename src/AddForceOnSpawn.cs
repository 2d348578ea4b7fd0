/*
 * Pushes and spins the attached Rigidbody2D by random amounts within the serialized ranges each
 * time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class AddForceOnSpawn : MonoBehaviour
{
    [SerializeField]
    float m_XMin, m_XMax;
    [SerializeField]
    float m_YMin, m_YMax;
    [SerializeField]
    float m_AngularMin, m_AngularMax;
    Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// OnEnable runs on every enable, so a re-enabled object gets a fresh random push. The
    /// rigidbody is looked up only once.
    /// </summary>
    private void OnEnable()
    {
        if(!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        rb.AddForce(new Vector2(Random.Range(m_XMin,m_XMax), Random.Range(m_YMin,m_YMax)));
        rb.AddTorque(Random.Range(m_AngularMin, m_AngularMax));
    }
}
