/*
 * Moves an object to the MarkFlight target with a per-frame lerp whose rate follows a triangle
 * profile over the run, in world or local space. UpdateIdeal starts a run, records the starting
 * distance and clears isDone; Update sets isDone once the remaining distance falls below buffer.
 */
using UnityEngine;

public class FlightLerp : MarkFlight
{
    private Transform myTransform;

    public float minSpeed;
    public float topSpeed;

    private float totalDistance;

    public float buffer = 0.01f;

    public bool isLocal;

    public bool runOnWake;
    private bool running;

    private void Awake()
    {
        myTransform = transform;
        // Starts a run toward the idealPosition set in the inspector.
        if (runOnWake)
            UpdateIdeal(idealPosition);
    }

    private void Update()
    {
        if (running)
        {
            // When the run starts on the target, totalDistance is 0: nothing moves and the run is
            // done at once.
            if (totalDistance > 0)
            {
                Vector3 delta;
                if (!isLocal)
                    delta = idealPosition - myTransform.position;
                else
                    delta = idealPosition - myTransform.localPosition;

                // The rate peaks halfway. With totalDistance 10, minSpeed 1 and topSpeed 4, a
                // remaining distance of 5 gives 1 + 1*4 = 5, which is capped to 4; a remaining
                // distance of 10 or 0 gives 1 + 0*4 = 1.
                float speed = minSpeed + (1 - 2 * Mathf.Abs(totalDistance/2 - delta.magnitude) / totalDistance) * topSpeed;
                if (speed > topSpeed)
                    speed = topSpeed;

                // Lerp with speed*deltaTime moves that fraction of the remaining gap each frame,
                // so the steps get smaller as the gap closes.
                if (!isLocal)
                    myTransform.position = Vector3.Lerp(myTransform.position, idealPosition, speed * Time.deltaTime);
                else
                    myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, idealPosition, speed * Time.deltaTime);

                // delta was measured before this frame's move.
                if (delta.magnitude < buffer)
                {
                    running = false;
                    isDone = true;
                }
            }
            else
            {
                running = false;
                isDone = true;
            }
        }
    }

    public override void UpdateIdeal(Vector3 newIdeal)
    {
        isDone = false;
        running = true;
        base.UpdateIdeal(newIdeal);
        // The distance is measured after the base call has stored the new target.
        if (!isLocal)
            totalDistance = (idealPosition - myTransform.position).magnitude;
        else
            totalDistance = (idealPosition - myTransform.localPosition).magnitude;
    }
}
