using UnityEngine;

public class RaycastGun : Weapon {
    [SerializeField] private float m_MaxRange;
    [SerializeField] private LayerMask m_BlockedBy;
    [SerializeField] private float m_LineDuration;
    private float m_LineStartTime;
    private bool m_LineActive;
    private Vector2 m_LineEnd;
    private LineRenderer lr;

    private void Start() {
        lr = GetComponent<LineRenderer>();
    }
    private void Update() {
        if (m_LineActive) {
            // Hides the tracer once m_LineDuration seconds have passed since the last shot.
            if (Time.time > m_LineStartTime + m_LineDuration) {
                m_LineActive = false;
                lr.enabled = false;
            }
        }
    }

    public override void Fire(Vector2 direction, GameObject source) {
        base.Fire(direction, source);
        // The ray starts half a unit below the muzzle, and a hit point adds that half unit back,
        // so the tracer is the ray raised back to the muzzle.
        RaycastHit2D hit = Physics2D.Raycast((Vector2)origin.position + (Vector2.down / 2), direction, m_MaxRange, m_BlockedBy);
        if (hit) {
            if (hit.transform.gameObject.GetComponent<Health>()) {
                hit.transform.gameObject.GetComponent<Health>().ChangeHealth(-1, direction);
            }
            m_LineEnd = hit.point + Vector2.up/2;
        } else {
            // On a miss the tracer is drawn a fixed 10 units out, whatever m_MaxRange is.
            m_LineEnd = (Vector2)origin.position + direction.normalized * 10;
        }
        m_LineStartTime = Time.time;
        m_LineActive = true;
        lr.SetPositions(new Vector3[2] { origin.position, m_LineEnd });
        lr.enabled = true;
    }
}
