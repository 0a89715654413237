/*
 * Ties an animation clip, an optional sound, camera focus and a follow-up event to the run of a
 * RomperEvent. On the first update while myEvent's life timer runs, it plays the clip once and
 * starts a short placement hold. After the event stops, it hides hideMe and spawns triggerWhenDone
 * at this object's position. WakeUp and the final branch of CentralUpdate keep the component awake
 * while either event runs.
 */
using UnityEngine;
using System.Threading;

public class AnimEvent : CUMonoBehaviour {
	private Transform  myTransform;
	public RomperEvent myEvent;
	public Animation anim;
	public AnimationClip clip;
	public GameObject hideMe;
	public AudioEffect playMe;
	public Transform placeMe;
	public Transform placement;
	public Transform lookAt;
	
	private bool running;
	public RomperEvent triggerWhenDone;
	public float triggerTimePercent;
	
	private bool placed;
	
	private Timer placementHold;
	private int oneFrame;
	
	void Start() 
	{
		myTransform = transform;
		running = false;
		
		if(placement == null)
			placement = transform;
	}
	
	public override void WakeUp ()
	{
		// Falls back to triggerWhenDone so the component keeps updating while the follow-up event
		// is still running.
		isAwake = myEvent.life.isRunning;
		if(triggerWhenDone != null && !isAwake)
			isAwake = (triggerWhenDone.life.isRunning);
	}

	public override void CentralUpdate(float dt)
	{
		if(myEvent.life.isRunning)
		{
			placementHold.RunEnd(dt);
			// Snaps placeMe to placement only after the 0.2 s placementHold started on the first
			// running frame has ended, while the clip plays and GetPercent is below 0.9.
			if(!placed && anim.isPlaying && !placementHold.isRunning && myEvent.life.GetPercent() < 0.9f && placeMe != null && placement != null)
				placeMe.position = placement.position;
			
			// running marks that the start actions have fired for this run; the branch below
			// clears it once myEvent stops, so the next run plays the clip and sound again.
			if(!running)
			{
				running = true;
				anim.Play(clip.name);
				if(playMe != null)
					playMe.PlayEffect(1);
				if(lookAt != null){
					SharedInfo.cameraScrolling.LookAt(myEvent.life.start, lookAt, true, true);
				}
				placementHold.Countdown(0.2f);
			}
			
			float animPercent = myEvent.life.GetPercent();
			// Rescales the percent so that triggerTimePercent maps to zero; e.g. with
			// triggerTimePercent 0.25 and GetPercent 0.2 it gives (0.2-0.25)/0.75 ≈ -0.07, which
			// spawns triggerWhenDone before myEvent ends.
			animPercent = (myEvent.life.GetPercent()-triggerTimePercent)/(1-triggerTimePercent);
			
			// The isRunning check keeps triggerWhenDone from being spawned again on every frame.
			if( animPercent < 0.0f && triggerWhenDone != null && !triggerWhenDone.life.isRunning)
			{
				triggerWhenDone.SpawnInSpace(myTransform.position);
				if(triggerWhenDone.UserInterface)
					SharedInfo.cameraScrolling.LookAt( triggerWhenDone.life.start, myTransform, true, true);
			}
		} else
		if(running)
		{
			running = false;
			if(hideMe != null)
				hideMe.SetActiveRecursively(false);
			if(triggerWhenDone != null && !triggerWhenDone.life.isRunning){
				triggerWhenDone.SpawnInSpace(myTransform.position);
				if(triggerWhenDone.UserInterface)
					SharedInfo.cameraScrolling.LookAt( triggerWhenDone.life.start, myTransform, true, true);
			}
		} else if( triggerWhenDone == null || !triggerWhenDone.life.isRunning){
			// Sleeps only when neither event runs, matching the test in WakeUp.
			isAwake = false;
		}
	}
	
}
