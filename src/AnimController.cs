/*
 * Pushes movement speed and right-stick aim into the Animator on the sprite object as the speed,
 * xAim and yAim floats. Each setter stores its value and then rewrites all three parameters at
 * once.
 */
using UnityEngine;


public class AnimController : MonoBehaviour
{
    [SerializeField] GameObject sprite;
    float speed;
    Vector2 leftStickDir;
    Vector2 rightStickDir;

    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        // The setters depend on this lookup, since UpdateAnimator uses the cached Animator, so
        // Start must run before any setter is called.
        anim = sprite.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void UpdateAnimator()
    {
        anim.SetFloat("speed",speed);
        anim.SetFloat("xAim",rightStickDir.x);
        anim.SetFloat("yAim",rightStickDir.y);
    }

    public void SetLeftStick(Vector2 stick)
    {
        leftStickDir = stick;
        UpdateAnimator();
    }

    public void SetRightStick(Vector2 stick)
    {
        rightStickDir = stick;
        UpdateAnimator();
    }



    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
        UpdateAnimator();
    }
}
