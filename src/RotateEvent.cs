/*
 * Rotates rotateMe between the Euler angles rotationStart and rotationEnd while its RomperEvent
 * runs and life.GetPercent() is below startMovePercent. It holds at rotationEnd once GetPercent
 * reaches stopMovePercent, using the same percent mapping as MoveEvent.
 */
using UnityEngine;

public class RotateEvent : CUMonoBehaviour
{
	
	private Transform myTransform;
	
	public RomperEvent myEvent;
	
	public Transform rotateMe;
	public Vector3 rotationStart;
	public Vector3 rotationEnd;
	
	public float startMovePercent;
	public float stopMovePercent;
	
	private bool running;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
		
		// A zero startMovePercent is treated as unset, so the rotation begins as soon as the timer
		// runs.
		if (startMovePercent == 0)
		{
			startMovePercent = 1;
		}
	}	

	public override void WakeUp()
	{
		isAwake = myEvent.life.isRunning;
	}

	public override void CentralUpdate(float dt)
	{
		if (myEvent.life.isRunning && myEvent.life.GetPercent() < startMovePercent)
		{
			if (!running) 
			{
				running = true;
			}

			float percent = (myEvent.life.GetPercent() - stopMovePercent)/(startMovePercent-stopMovePercent);
			
			if (percent > 0)
			{
				// The angles are blended component by component before conversion, not by shortest
				// rotation. For example, start (0,0,0), end (0,90,0) and percent 0.25 give
				// Euler(0,67.5,0).
				rotateMe.rotation = Quaternion.Euler(rotationStart*percent + rotationEnd*(1 - percent));
			}
			else
			{
				rotateMe.rotation = Quaternion.Euler(rotationEnd);
			}
		}
		else if (running)
		{
			running = false;
			isAwake = false;
		}
	}
}
