/*
 * Moves moveMe between the start and stop transforms while its RomperEvent runs and
 * life.GetPercent() is below startMovePercent. The position is interpolated from where GetPercent
 * falls between the two percents, and it holds at stop once GetPercent reaches stopMovePercent.
 */
using UnityEngine;

public class MoveEvent : CUMonoBehaviour
{
	
	private Transform myTransform;
	
	public RomperEvent myEvent;
	
	public Transform moveMe;
	public Transform start;
	public Transform stop;
	
	public float stopMovePercent;
	public float startMovePercent;
	
	private bool running;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
		
		// A zero startMovePercent is treated as unset; 1 lets the move begin as soon as the timer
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
				
				// moveMe snaps to start once per run, before the first interpolated step.
				moveMe.position = start.position;
			}
			
			float percent = (myEvent.life.GetPercent() - stopMovePercent)/(startMovePercent-stopMovePercent);
			if (percent > 0)
			{
				// percent is 1 at start and 0 at stop. For example, with start 1, stop 0.2 and
				// GetPercent 0.6, (0.6-0.2)/0.8 gives 0.5, which is halfway.
				moveMe.position = start.position*percent + stop.position*(1-percent);
			}
			else
			{
				moveMe.position = stop.position;
			}
		}
		else if (running)
		{
			running = false;
			isAwake = false;
		}
	}
}
