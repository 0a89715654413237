/*
 * Runs a boss intro while its RomperEvent is alive: the first running frame places the boss,
 * enables boss objects, aims the camera and starts the background. The event percent then drives
 * three bands: above .9 and below .1 the white and black backdrops slide between center and the
 * side markers, and in between they sit at center while the boss moves. One-shot flags make each
 * setup step fire once a run.
 */
using UnityEngine;

public class BossIntro : CUMonoBehaviour {
	private Transform myTransform;
	public RomperEvent myEvent;
	
	public ParticleEmitter stopParticles;
	
	public Transform right;
	public Transform center;
	public Transform left;
	
	public Vector3 whiteOffset = new Vector3(0,0,-.1f);
	public Vector3 blackOffset = new Vector3(0,0,0);
	public Vector3 bossOffset = new Vector3(0,-1.5f,-1.5f);
	
	bool running;
	
	public Transform whiteBG;
	public Transform blackBG;
	public Animation background;
	
	public Transform bossTransform;
	
	public TriggerAnimation[] introAnimations;
	public AudioEffect[] introAudio;
	bool centered;
	bool playedAnim;
	
	public GameObject[] bossObjects;
	public Transform endBossSpot;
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
			
			
			if(!running){
				
				// The boss starts at the left marker; only the bands below move it again.
				if(bossTransform != null){
					bossTransform.position = left.position;
				}
				
				foreach(GameObject go in bossObjects){
					go.SetActiveRecursively(true);
				}
				
				SharedInfo.cameraScrolling.LookAt(myEvent.life.start,myTransform,true,true);
				if(stopParticles != null){
					stopParticles.emit = false;	
				}
				running = true;
				centered = false;
				playedAnim = false;
				if(background){
					background.Play();
				}
			}
			
			float percent = myEvent.life.GetPercent();
			if(percent > .9f){
				
				// Rescales .9 to 1 onto 0 to 1: at .95 percent becomes .5, so each backdrop sits
				// halfway between its side marker and center.
				percent = (percent-.9f)*10;
				whiteBG.position = left.position * percent + center.position * (1-percent) + whiteOffset;
				blackBG.position = right.position * percent + center.position * (1-percent) + blackOffset;
				
			} else if(percent < .1f) {
				
				// At .05 this gives .5: white halfway between center and right, black halfway
				// between center and left.
				percent = percent*10;
				whiteBG.position = center.position * percent + right.position * (1-percent) + whiteOffset;
				blackBG.position = center.position * percent + left.position * (1-percent) + blackOffset;
				
				// In this band the boss is parked at endBossSpot when one is set.
				if(bossTransform != null && endBossSpot != null){
					bossTransform.position = endBossSpot.position;
				}
				
			} else {
				
				// The first frame inside .1 to .9 snaps both to center and starts the intro
				// animations, once a run.
				if(!centered){
					whiteBG.position = center.position + whiteOffset;
					blackBG.position = center.position + blackOffset;
					
					foreach(TriggerAnimation ta in introAnimations){
						ta.Play();
					}
					centered = true;
				}

				if(percent > .8f){
					// At .85 this gives .5, halfway between left and center, plus bossOffset.
					percent = (percent-.8f)*10;
					if(bossTransform != null){
						bossTransform.position = left.position * percent + center.position * (1-percent) + bossOffset;
					}
				} else if(percent < .2f){
					// Rescales .1 to .2 onto 0 to 1: at .15 the boss is halfway between right and
					// center.
					percent = (percent-.1f)*10;
					if(bossTransform != null){
						bossTransform.position = center.position * percent + right.position * (1-percent) + bossOffset;
					}
				} else {
					// Between .2 and .8 the crossfade and audio fire once a run, and the boss
					// holds center.
					if(!playedAnim){
						foreach(TriggerAnimation ta in introAnimations){
							ta.CrossFade();
						}
						foreach(AudioEffect ae in introAudio){
							SharedInfo.audioMarket.PlayEffect(myTransform.position, ae);
						}
						playedAnim = true;
						
						if(bossTransform != null){
							bossTransform.position = center.position + bossOffset;
						}
					}
					
				}
			}
		} else {
			// Only the first stopped frame resets: the backdrops return to their side markers and
			// the behaviour sleeps.
			if(running){
				running = false;
				isAwake = false;
				whiteBG.position = left.position;
				blackBG.position = right.position;
			}
		}
	}
	
	
}
