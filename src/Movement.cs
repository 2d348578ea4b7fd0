/*
 * Drives the player's Rigidbody2D from the movement axes and feeds the squared speed to the
 * AnimController. At Start it also registers this object as the GameManager's player, which relies
 * on GameManager's Awake having run.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Movement : MonoBehaviour
{
    [SerializeField] float acceleration;
    [SerializeField] float maxSpeed;
    [SerializeField] float brakeFactor;
    Vector2 leftStick;
    float stickMagnitude;
    float velMagnitude;

    Rigidbody2D rb;
    AnimController animCont;
    PlayerHealth health;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animCont = GetComponent<AnimController>();
        health = GetComponent<PlayerHealth>();
        GameManager.instance.Player = this.gameObject;
    }
    

    void FixedUpdate()
     {
        if (!health.Dead)
        {
            leftStick = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

            stickMagnitude = leftStick.sqrMagnitude;

            // A squared length above 0.25 means the stick is pushed past half its range; below
            // that, a force against the velocity brakes the player.
            if (stickMagnitude > 0.25f)
            {
                rb.AddForce(leftStick * acceleration);
            }
            else
            {
                rb.AddForce(rb.velocity * -1 * brakeFactor);
            }

            velMagnitude = rb.velocity.sqrMagnitude;

            // Compares squared values. The animator receives the squared speed measured before
            // this clamp.
            if (velMagnitude > maxSpeed * maxSpeed)
            {
                rb.velocity = rb.velocity.normalized * maxSpeed;
            }
            animCont.SetSpeed(velMagnitude);
        }
        else
        {
            // A dead player is held in place.
            rb.velocity = Vector2.zero;
        }
    }
}
