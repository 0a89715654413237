/*
 * MarkFlight holds a target position and a done flag for flight behaviours; Flight steers toward
 * that target each frame with a velocity capped at acceleration units per second.
 */
using System;

using UnityEngine;

public class MarkFlight : MonoBehaviour
{
    public bool isDone;
    public Vector3 idealPosition;

    virtual public void UpdateIdeal(Vector3 newIdeal)
    {
        idealPosition = newIdeal;
    }
}


public class Flight : MarkFlight
{
    private Transform myTransform;
    private Vector3 velocity;

    public float acceleration;

    // Use this for initialization
    void Start()
    {
        myTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 delta = idealPosition - myTransform.position;

        // Within 0.5 units the velocity is replaced by one proportional to the gap instead of
        // being added to, so it shrinks as the object arrives.
        if (delta.magnitude < 0.5f)
            velocity = delta * acceleration;
        else
            velocity += delta * acceleration;

        // For example acceleration 4 limits movement to 4 units per second.
        if (velocity.magnitude > acceleration)
        {
            velocity.Normalize();
            velocity *= acceleration;
        }

        myTransform.position = myTransform.position + (velocity * Time.deltaTime);
    }
}
