/*
 * Locks a boss arena while its event runs: raises the camera's top cap, keeps the grips locked,
 * and zeroes camera springiness below the trigger percent until lastEvent has finished. Once
 * lastEvent has run and stopped, its object is deactivated and the boss turned on; when the event
 * ends the grips unlock and the cap returns to 10.
 */
using UnityEngine;

public class LockItUp : CUMonoBehaviour {
	private Transform myTransform;
	public RomperEvent myEvent;
	public Gripable[] grips;
	
	public BossFightCity boss;
	GameObject destroyLastEvent;
	public RomperEvent lastEvent;
	bool lastEventEnd;
	
	void Start () {
		myTransform = transform;
		destroyLastEvent = lastEvent.gameObject;
	}
	
	bool running;
	
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate (float dt)
	{
		if(myEvent.life.isRunning){
			if(!running){
				running = true;
				boss.inIntro = true;
				boss.scrolling.yCapTop = 100;
			}
			
			foreach(Gripable g in grips){
				g.isLocked = true;
			}
			
			// Latches that lastEvent has started, so not running later means it finished rather
			// than never began.
			if(!lastEventEnd && lastEvent.life.isRunning){
				lastEventEnd = true;
			}
			
			
			if(myEvent.triggerTimePercent > myEvent.life.GetPercent()){
					
				if(!lastEventEnd || lastEvent.life.isRunning){
					boss.scrolling.springiness = 0;
				}
			}
			
			// The active check makes the deactivation and TurnOn happen once.
			if(lastEventEnd && !lastEvent.life.isRunning && destroyLastEvent.active){
				destroyLastEvent.SetActiveRecursively(false);
				boss.TurnOn();
			}
			
		} else {
			if(running){
				running = false;
				isAwake = false;
				
				foreach(Gripable g in grips){
					g.isLocked = false;
				}
				
				boss.scrolling.yCapTop = 10;
				
			}
		}
	}
}
