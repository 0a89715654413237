/*
 * Collects every OffSwitch in the scene at Start, marks each as off and caches its collider, then
 * turns switches on as their colliders enter this object's trigger and off as they leave. Only
 * colliders tagged Enemy, OFF-Check or Coin are considered, and the state passed to matchOffSwitch
 * keeps a switch that is already on from being turned on again.
 */
using System;

using UnityEngine;

public class OffSwitchManager : MonoBehaviour
{
    public OffSwitch[] fullRoster;
    public Collider[] colliders;

	// Use this for initialization
	void Start()
    {
        // Switches created after Start are not in the roster.
        fullRoster = FindObjectsOfType(typeof(OffSwitch)) as OffSwitch[];
        colliders = new Collider[fullRoster.Length];
        for (int i = 0; i < fullRoster.Length; i++)
        {
            // Only the flag is set; layers stay as they are until a switch first leaves the
            // trigger.
            fullRoster[i].OFF = true;
            colliders[i] = fullRoster[i].collider;
        }
    }

    private OffSwitch matchOffSwitch(Collider other, bool checkOFF)
    {
        // A linear search on every trigger event; it returns the first switch in the wanted state
        // whose cached collider equals other.
        for (int i = 0; i < fullRoster.Length; i++)
        {
            if (fullRoster[i].OFF == checkOFF
                && colliders[i].Equals(other))
                return fullRoster[i];
        }
        return null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("OFF-Check") || other.CompareTag("Coin"))
        {
            OffSwitch offSwitch = matchOffSwitch(other, true);
            if (offSwitch != null)
                offSwitch.TurnOn();
         }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemy") || other.CompareTag("OFF-Check") || other.CompareTag("Coin"))
        {
            OffSwitch offSwitch = matchOffSwitch(other, false);
            if (offSwitch != null)
                offSwitch.TurnOff();
        }
    }

}
