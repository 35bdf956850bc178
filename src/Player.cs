/*
 * Controls the player character from the on-screen Stick: the vertical value moves it along its
 * facing, the horizontal value turns it, and animations cross-fade between Run and Idle. Jump and
 * Attack are public actions that set flags which suppress movement or animation changes until a
 * one-second coroutine clears them. Attack raycasts from the screen centre, pushes any rigidbody
 * it hits, and for objects not tagged Vehicle adds a mass-based score sent to the UIController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {

    /// <summary>
    /// new hides the inherited Component members of the same names.
    /// </summary>
    private new  Rigidbody rigidbody;
    private new Animation animation;
    private bool attack;
    private new Camera camera;
    public Stick stick;
    private int count;
    public UIController canvas;
    bool jump = false;
	// Use this for initialization
	void Start ()
    {
        rigidbody = GetComponent<Rigidbody>();
        animation = GetComponent<Animation>();
        
        camera = GetComponentInChildren<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	    // Movement is blocked while attacking; while jumping the body still moves but Run does not
	    // override the Jump animation.
	    if (stick.Vertical() != 0 && !attack)
        {
            if (!jump)
                animation.CrossFade("Run");
            // The target lies at most one unit ahead or behind, so each frame moves by the smaller
            // of that distance and 8 * deltaTime: full input gives 8 units per second, and small
            // input moves less.
            transform.position = Vector3.MoveTowards(transform.position, 
                transform.position + stick.Vertical() * transform.forward, 
                8 * Time.deltaTime);
        }
        else if(!attack && !jump)
        {
            animation.CrossFade("Idle");
        }

        if(stick.Horizontal() != 0)
        {
            // Turns by 5 degrees per frame at full input, not scaled by deltaTime.
            transform.Rotate(0, stick.Horizontal() * 5, 0);
        }
	}

    public void Rise()
    {
        // Clears the local rotation, which also undoes any tilt from physics.
        transform.localEulerAngles = Vector3.zero;
    }

    public void Jump()
    {
        // A new jump is refused while one is in progress or while attacking.
        if(!attack && !jump)
        {
            jump = true;
            animation.CrossFade("Jump");
            rigidbody.AddForce(transform.up * 20, ForceMode.Impulse);
            StartCoroutine(IsJump());
        }
    }

    IEnumerator IsJump()
    {
        yield return new WaitForSeconds(1.0f);
        // The flag clears after one second whether or not the character has landed.
        jump = false;
    }

    public void Attack()
    {
        animation.CrossFade("Attack Front");
        attack = true;
        // The ray starts at the centre of the child camera's view and reaches 10 units.
        Ray ray = camera.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 10))
        {
            Rigidbody rb = hit.collider.gameObject.GetComponent<Rigidbody>();
            if(rb)
            {
                if(hit.collider.gameObject.tag == "Vehicle")
                {
                    rb.AddForce(ray.direction * 1000, ForceMode.Impulse);
                }
                else
                {
                    rb.AddForce(ray.direction * 50, ForceMode.Impulse);
                    // The int overload of Random.Range gives 1 to 4, and the product is truncated:
                    // a mass of 2.5 with a roll of 3 adds 7.
                    count += (int) (rb.mass * Random.Range(1, 5));
                    // SendMessage reaches UIController's private SetCount by name.
                    canvas.SendMessage("SetCount", count);
                }
            }
        }
        StartCoroutine(FrontAttack());
    }

    IEnumerator FrontAttack()
    {
        yield return new WaitForSeconds(1f);
        attack = false;
    }
}
