/*
 * Plays a comet landing: while the event percent is below .4 the comet travels between start and
 * landing, with particles, sound and a camera shake on its first frame. When the event ends it
 * shakes again, stops the particles, hides the comet 30 units below landing and plays impact
 * sounds.
 */
using UnityEngine;

public class ShipIntro : CUMonoBehaviour {
	private Transform myTransform;
	public RomperEvent myEvent;
	
	public ParticleEmitter cometParticles;
	public Transform cometTransform;
	public Transform start;
	public Transform landing;
	
	bool running;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate (float dt)
	{
		if(myEvent.life.isRunning){
			float percent = myEvent.life.GetPercent();
			
			if(percent < .4f){
				if(!running){
					running = true;
					cometTransform.position = start.position;
					cometParticles.emit = true;
					SharedInfo.audioMarket.PlayEffect(start.position,AudioEffect.AudioEffectType.WOOD_BREAK);
					SharedInfo.cameraScrolling.ShakeCamera(1,3);
				}
				
				// Rescales 0 to .4 onto 0 to 1: at .4 the comet is at start, at .2 halfway, at 0
				// on landing.
				percent = percent*2.5f;
				cometTransform.position = start.position * percent + landing.position * (1-percent);
			}
			
		} else {
			// running is set only inside the .4 band, so the end effects play only if that band
			// was reached.
			if(running){
				running = false;
				isAwake = false;
				SharedInfo.cameraScrolling.ShakeCamera(1,3);
				cometParticles.emit = false;
				cometTransform.position = landing.position + new Vector3(0,-30,0);
				SharedInfo.audioMarket.PlayEffect(landing.position,AudioEffect.AudioEffectType.THUD);
				SharedInfo.audioMarket.PlayEffect(landing.position,AudioEffect.AudioEffectType.WOOD_BREAK);
				
			}
		}
	}
}
