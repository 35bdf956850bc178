/*
 * Moves a vehicle back and forth between the start and end markers along world x by setting the
 * local z force of a ConstantForce. Past either marker, the force is set to point back the other
 * way. If the vehicle stops between them, a coroutine waits two seconds and reverses the force if
 * it is still stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MonoBehaviour {

    private ConstantForce force;
    public GameObject start;
    public GameObject end;
    private Rigidbody rigidbody;
    private bool waiting;

	// Use this for initialization
	void Start () {
        force = GetComponent<ConstantForce>();
        rigidbody = GetComponent<Rigidbody>();

        // The force is along the vehicle's own z axis while the bounds use world x, so this works
        // only when the vehicle faces along x.
        force.relativeForce = new Vector3(0, 0, 1000);
	}
	
	// Update is called once per frame
	void Update () {
		if(transform.position.x > end.transform.position.x)
        {
            force.relativeForce = new Vector3(0, 0, -1000);
        }
        else if(transform.position.x < start.transform.position.x)
        {
            force.relativeForce = new Vector3(0, 0, 1000);
        }
        else if(rigidbody.velocity == Vector3.zero && !waiting)
        {
            StartCoroutine(ReverseIfStuck());
        }
	}

    IEnumerator ReverseIfStuck()
    {
        waiting = true;
        yield return new WaitForSeconds(2.0f);
        // Reverses only if the vehicle is still stopped after the wait; otherwise the force is
        // left as it was.
        if (rigidbody.velocity == Vector3.zero)
            force.relativeForce = -force.relativeForce;
        waiting = false;
    }
}
