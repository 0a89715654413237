/*
 * Follows its RomperEvent's life timer: WakeUp mirrors the timer state into isAwake, and
 * CentralUpdate marks running while the timer runs and puts itself to sleep on the first update
 * after it stops.
 */
using UnityEngine;

public class BlankEvent : CUMonoBehaviour
{
	
	private Transform myTransform;
	
	public RomperEvent myEvent;
	
	public ParticleEmitter cometParticles;
	
	public Transform cometTransform;
	
	private bool running;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
	}	

	public override void WakeUp()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate(float dt)
	{
		if (myEvent.life.isRunning)
		{
			if (!running) 
			{
				running = true;
			}
		}
		else if (running)
		{
			running = false;
			isAwake = false;
		}
	}
}
