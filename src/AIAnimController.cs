/*
 * Keeps this animated visual on top of a separate AI object every frame and feeds its Animator two
 * things: the movement speed, measured from the change in position, and the facing, taken from the
 * agent's up vector.
 */
using UnityEngine;

public class AIAnimController : MonoBehaviour
{
    [SerializeField]
    float minMagnitude;

    [SerializeField]
    GameObject aiAgent;

    // Cached reference for the anim controller
    Animator anim;

    Vector3 posLastFrame;
    Vector3 velocity;

    Vector3 facing;
    float speed;

    void Start()
    {
        anim = GetComponent<Animator>();
        posLastFrame = transform.position;
    }
	
	void Update()
    {
        transform.position = aiAgent.transform.position;
        // Speed is the squared velocity, scaled by 10 for the Animator. Moving 0.1 units in a 0.02
        // s frame gives a velocity of 5, a squared value of 25 and an Animator value of 250.
        velocity = (transform.position - posLastFrame) / Time.deltaTime;
        speed = velocity.sqrMagnitude;
        facing = aiAgent.transform.up;

        UpdateAnimator();

        posLastFrame = transform.position;
	}

    private void UpdateAnimator()
    {
        anim.SetFloat("speed", speed * 10);
        anim.SetFloat("xAim", facing.x);
        anim.SetFloat("yAim", facing.y);
    }
}
