using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
    [SerializeField]
    private float m_RotationSpeed;
    // Update is called once per frame
    void Update()
    {
        // Spins about z at m_RotationSpeed degrees per second of scaled time, so it stops while
        // paused.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + Vector3.forward * m_RotationSpeed * Time.deltaTime);
    }
}
