/*
 * Previews a gate by moving a camera target: while the event runs, lookAt moves between start and
 * stop by the event percent, with the camera following it. When the event ends, lookAt rests at
 * stop and an optional follow-up event is spawned there; the behaviour stays awake until that
 * follow-up stops running.
 */
using UnityEngine;

public class GatePreview : CUMonoBehaviour {
	public RomperEvent myEvent;
	public Transform stop;
	public Transform start;
	public Transform lookAt;
	bool running;
	
	public RomperEvent triggerWhenDone;
	public GameObject deactivateOnStart;
	// Use this for initialization
	void Start () {
		running = false;
	}
	
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
		
		if(triggerWhenDone != null && !isAwake && triggerWhenDone.life.isRunning){
			isAwake = triggerWhenDone.life.isRunning;
		}
	}
	
	public override void CentralUpdate (float dt)
	{
		if(myEvent.life.isRunning){
			if(!running){
				running = true;
				
				lookAt.position = start.position;
				SharedInfo.cameraScrolling.LookAt(myEvent.life.start+.2f,lookAt,true,true);
				
				if(deactivateOnStart != null){
					deactivateOnStart.SetActiveRecursively(false);
				}
			}
			float percent = myEvent.life.GetPercent();
			// Percent 1 puts lookAt on start, 0 on stop, .5 halfway.
			lookAt.position = start.position * percent + stop.position * (1-percent);
		} else {
			if(running){
				running = false;
				lookAt.position = stop.position;
				if(triggerWhenDone != null){
					triggerWhenDone.SpawnInSpace(lookAt.position);
					if(triggerWhenDone.UserInterface){
						// For user-interface follow-ups the camera is aimed at lookAt again from
						// the follow-up's start.
						SharedInfo.cameraScrolling.LookAt(triggerWhenDone.life.start,lookAt,true,true);
					}
				}
			} else {
				if(triggerWhenDone == null || !triggerWhenDone.life.isRunning){
					isAwake = false;
				}
			}
		}
	}
}
