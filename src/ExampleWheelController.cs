using UnityEngine;

/// <summary>
/// Controls the wheel behaviour in example scene.
/// </summary>
public class ExampleWheelController : MonoBehaviour
{
    /// <summary>
    /// Acceleration speed.
    /// </summary>
    public float acceleration;

    /// <summary>
    /// The renderer that will receive the animated blur material.
    /// </summary>
    public Renderer motionVectorRenderer;

    /// <summary>
    /// Cached rigidbody component from the attached game object.
    /// </summary>
    private Rigidbody m_Rigidbody;

    #region Unity Methods

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the rigidbody's angular velocity cap well above Unity's default of 7, so the
        // wheel can spin fast enough to reach the blur limit.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);

        // The blur is 1/100 of the spin about x, with the sign flipped. A spin of -25 rad/s gives
        // 0.25, the clamp limit, so faster spins add no more blur.
        var blurAmount = -m_Rigidbody.angularVelocity.x / 100;

        if (motionVectorRenderer)
        {
            // Renderer.material creates a per-renderer copy on first access, so other renderers
            // sharing the material are unaffected.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(blurAmount, -0.25f, 0.25f));
        }
    }

    #endregion

    #region Utility Classes

    private static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    #endregion
}
