/*
 * Switches a civilian's Animator between idling and waving through an integer "State" parameter.
 * While idle is true, Update sets Idle and starts a coroutine that waits four seconds, switches to
 * Wave, and after four more seconds sets idle back to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum CivilianAnimation { Wave, Idle };
public class Civilian : MonoBehaviour {

    private Animator animator;
    private bool idle;
    /// <summary>
    /// Casts between the enum and the Animator integer, so Wave is 0 and Idle is 1; animator is
    /// assigned in Start, so the property must not be used before Start runs.
    /// </summary>
    protected CivilianAnimation state
    {
        get { return (CivilianAnimation)animator.GetInteger("State"); }
        set { animator.SetInteger("State", (int)value); }
    }

	// Use this for initialization
	void Start ()
    {
        idle = true;
        animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (idle)
        {
            state = CivilianAnimation.Idle;
            StartCoroutine(Animation());
        }
	}

    IEnumerator Animation()
    {
        idle = true;
        yield return new WaitForSeconds(4.0f);
        idle = false;
        state = CivilianAnimation.Wave;
        yield return new WaitForSeconds(4.0f);
        idle = true;
    }
}
