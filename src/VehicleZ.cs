/*
 * Does the same as Vehicle but on world z, between the start and end markers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleZ : MonoBehaviour {

    private ConstantForce force;
    public GameObject start;
    public GameObject end;
    private Rigidbody rigidbody;
    private bool waiting;

    // Use this for initialization
    void Start()
    {
        force = GetComponent<ConstantForce>();
        rigidbody = GetComponent<Rigidbody>();

        // Starts at 1000, but every flip at a marker sets a magnitude of 800: after passing end
        // the force is -800, and after passing start it is 800.
        force.relativeForce = new Vector3(0, 0, 1000);
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.z > end.transform.position.z)
        {
            force.relativeForce = new Vector3(0, 0, -800);
        }
        else if (transform.position.z < start.transform.position.z)
        {
            force.relativeForce = new Vector3(0, 0, 800);
        }
        else if (rigidbody.velocity == Vector3.zero && !waiting)
        {
            StartCoroutine(ReverseIfStuck());
        }
    }

    IEnumerator ReverseIfStuck()
    {
        waiting = true;
        yield return new WaitForSeconds(2.0f);
        // Negates whatever force is current, whether that is 1000 or 800.
        if (rigidbody.velocity == Vector3.zero)
            force.relativeForce = -force.relativeForce;
        waiting = false;
    }
}
