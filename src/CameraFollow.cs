/*
 * Moves this rig toward a target only when the target leaves a dead-zone rectangle, then places
 * the cam object on the rig with Perlin-noise shake and snaps it to a 1/32-unit grid. The rig is
 * moved in physics steps and the camera is placed afterwards in LateUpdate. The Shake calls only
 * record a start time, duration and scale, and LateUpdate derives the fading intensity from them
 * each frame.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance;

    public GameObject target;
    public float horizontalBound;
    public float verticleBound;

    [Range(0f, 1f)] public float cameraSpeed;

    public float shakeSpeed;
    public float shakeIntensity;
    float shakeStart;
    float shakeDuration;
    float shakeScale;
    public float shakeDampening;

    public GameObject cam;
    public Camera cameraComponent;
    float shakeSpeedRegular;

    private void Awake()
    {
        // Keeps the first instance. Any later one destroys its whole GameObject.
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
        shakeSpeedRegular = shakeSpeed;
        cameraComponent = Camera.main;
    }

    private void FixedUpdate()
    {
        // Each axis is corrected only when its offset passes the bound, and the rig is pulled
        // toward the nearest edge by cameraSpeed of the gap. E.g. bound 2, rig x 0, target x 5:
        // the offset is -5 < -2, the goal is x 3, and with cameraSpeed 0.5 the rig moves to x 1.5.
        if (transform.position.x - target.transform.position.x < -horizontalBound)
        {
            transform.position = Vector3.Lerp(transform.position,
                new Vector3(target.transform.position.x - horizontalBound, transform.position.y,
                    transform.position.z), cameraSpeed);
        }

        if (transform.position.x - target.transform.position.x > horizontalBound)
        {
            transform.position = Vector3.Lerp(transform.position,
                new Vector3(target.transform.position.x + horizontalBound, transform.position.y,
                    transform.position.z),
                cameraSpeed);
        }

        if (transform.position.y - target.transform.position.y < -verticleBound)
        {
            transform.position = Vector3.Lerp(transform.position,
                new Vector3(transform.position.x, target.transform.position.y - verticleBound,
                    transform.position.z), cameraSpeed);
        }

        if (transform.position.y - target.transform.position.y > verticleBound)
        {
            transform.position = Vector3.Lerp(transform.position,
                new Vector3(transform.position.x, target.transform.position.y + verticleBound,
                    transform.position.z),
                cameraSpeed);
        }
    }


    void LateUpdate()
    {
        // Subtracting the noise from 0.5 lets the offset swing both ways around the rig. X and y
        // sample different noise lines, so they move independently.
        cam.transform.position = new Vector3(transform.position.x +
                                             (0.5f - (Mathf.PerlinNoise(Time.time * shakeSpeed, 0)))
                                             * shakeIntensity, transform.position.y +
                                                               (0.5f - (Mathf.PerlinNoise(0, Time.time * shakeSpeed))) *
                                                               shakeIntensity, -10);

        // Falls from shakeScale at shakeStart to 0 at shakeStart + shakeDuration and stays 0 after
        // that; the next frame's offset uses it. E.g. scale 1, duration 0.5, 0.25 s in gives 0.5.
        shakeIntensity = Mathf.InverseLerp(shakeStart + shakeDuration, shakeStart, Time.time) * shakeScale;

        // snap to the pixel grid (32 pixels per unit)
        float snappedX = (int) (cam.transform.position.x / 0.03125f) * 0.03125f;
        // The int cast truncates toward zero, so 0.05 becomes 0.03125 and -0.05 becomes -0.03125.
        float snappedY = (int) (cam.transform.position.y / 0.03125f) * 0.03125f;
        cam.transform.position = new Vector3(snappedX, snappedY, cam.transform.position.z);
    }

    /// <summary>
    /// Restores the regular speed and divides the scale by shakeDampening; a shakeDampening of 0
    /// makes the scale infinite.
    /// </summary>
    public void Shake(float duration, float scale)
    {
        shakeSpeed = shakeSpeedRegular;
        shakeStart = Time.time;
        shakeDuration = duration;
        shakeScale = scale / shakeDampening;
    }

    /// <summary>
    /// Uses scale and speed as given. The speed stays until the two-argument overload restores the
    /// regular one.
    /// </summary>
    public void Shake(float duration, float scale, float speed)
    {
        shakeSpeed = speed;
        shakeStart = Time.time;
        shakeDuration = duration;
        shakeScale = scale;
    }

    /// <summary>
    /// Acts on the camera taken from Camera.main in Start, which replaces any inspector value.
    /// </summary>
    public void ChangeCameraSize(float size)
    {
        cameraComponent.orthographicSize = size;
    }

    public void ChangeTarget(GameObject newTarget)
    {
        target = newTarget;
    }
}
