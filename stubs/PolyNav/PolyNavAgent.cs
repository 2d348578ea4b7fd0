// Stand-in for the PolyNav navigation agent (an asset-store package no registry serves): it moves
// straight to its goal, with no path-finding around walls.
using UnityEngine;

/// <summary>
/// Moves its transform toward the destination at maxSpeed and stops on it.
/// </summary>
public class PolyNavAgent : MonoBehaviour
{
    [SerializeField]
    float maxSpeed = 3;

    Vector2 m_Goal;
    bool m_HasGoal;

    public void SetDestination(Vector2 goal)
    {
        m_Goal = goal;
        m_HasGoal = true;
    }

    void Update()
    {
        if (m_HasGoal)
        {
            Vector2 toGoal = m_Goal - (Vector2)transform.position;
            float step = maxSpeed * Time.deltaTime;
            transform.position = toGoal.magnitude <= step ? (Vector3)m_Goal : transform.position + (Vector3)(toGoal.normalized * step);
            m_HasGoal = toGoal.magnitude > step;
        }
    }
}
