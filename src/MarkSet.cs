/*
 * Drives a MarkFlight toward one of several mark transforms chosen by markSwitch messages for its
 * layer. Awake registers the listener and Start selects mark 0. Unless staticMark is set, Update
 * rereads the chosen mark each frame and retargets the flight, which for a FlightLerp restarts its
 * run every frame.
 */
using UnityEngine;

public class MarkSet : MonoBehaviour
{
    public enum MarkLayer
    {
        RED,
        BLUE
    }

    public MarkLayer myLayer;
    public Transform[] mark;
    private Transform currentMark;
    private Vector3 currentLocation;

    public bool staticMark;

    public MarkFlight myFlight;

	// Use this for initialization
	void Awake()
    {
        // Falls back to a MarkFlight on the same object when none is assigned.
        if (!myFlight)
            myFlight = GetComponent<MarkFlight>();

        Messenger<int, MarkLayer>.AddListener("markSwitch", SwitchMark);
	}

    void Start()
    {
        SwitchMark(0, myLayer);
    }

    void OnDestroy()
    {
        Messenger<int, MarkLayer>.RemoveListener("markSwitch", SwitchMark);
    }

    public void SwitchMark(int newMark, MarkLayer layer)
    {
        Debug.Log("Switch");
        if (layer != myLayer)
            return;

        if (this == null || gameObject == null)
        {
            OnDestroy();
            return;
        }

        // Marks past the end are ignored, and the previous target stays.
        if (newMark >= mark.Length)
            return;

        currentMark = mark[newMark];
        currentLocation = currentMark.position;
        myFlight.UpdateIdeal(currentLocation);
    }

    /// <summary>
    /// With staticMark this returns the mark's live position, although the flight target was fixed
    /// when the mark was switched.
    /// </summary>
    public Vector3 MarkLocation()
    {
        if (staticMark)
            return currentMark.position;
        else
            return currentLocation;
    }

    void Update()
    {
        if (!staticMark)
        {
            currentLocation = currentMark.position;
            myFlight.UpdateIdeal(currentLocation);
        }
    }

}
