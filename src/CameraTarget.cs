/*
 * Places this point on the line from anchor to limit, farther out the more the left trigger is
 * held, and applies a one-step kickback after OnFire.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    public static CameraTarget instance;
    [SerializeField] float m_MinDistanceRatio;
    float m_ActualRatio;

    float m_KickBackMagnitude;
    bool m_KickBack;

    [SerializeField] GameObject anchor;
    [SerializeField] GameObject limit;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
    }

    private void FixedUpdate()
    {
        // The ratio runs from m_MinDistanceRatio at rest to 1 at full trigger; e.g. min 0.3 with
        // trigger 0.5 gives 0.65.
        m_ActualRatio = Mathf.Lerp(m_MinDistanceRatio, 1, Input.GetAxis("LeftTrigger"));
        transform.position = Vector3.Lerp(anchor.transform.position, limit.transform.position, m_ActualRatio);

        if(m_KickBack)
        {
            m_KickBack = false;
            // Pushes back toward the anchor for this step only, because the next step recomputes
            // the position from the lerp.
            transform.position += (transform.position - anchor.transform.position).normalized * -m_KickBackMagnitude;
        }
    }

    public void OnFire(float magnitude)
    {
        m_KickBack = true;
        m_KickBackMagnitude = magnitude;
    }
}
