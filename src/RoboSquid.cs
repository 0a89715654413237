using UnityEngine;

//Shooting part that sits on a RoboRooster
public class RoboSquid : CUMonoBehaviour
{
	public ParticleEmitter emitter;
	
	public Animation display;
	
	//More Caching.
	private Transform myTransform;
	private Transform folder;
	
	//The RoboRooster we belong to.
	private RoboRooster host;
	
	//Gives us access to whoever carries us.
	private CarryCase carryCase;
	
	public PatrolScript patrol;
	private Timer hitReact;
	private Timer modeWait;
	
	public enum SquidMode { IDLE = 0, TELL, SHOOT }
	
	//Current mode.
	public SquidMode mode;
	
	//Where shots start, and the colliders used as shots.
	public Transform hurtSpawn;
	public Collider[] hurtColliders;
	private Transform[] hurtTransform;
	private int hurtIdx;
	
	//Side we fire towards.
	private int facingSign = 1;
	
	//Caching mostly, and preloading the colliders
	void Start()
	{
		myTransform = transform;
		folder = transform.parent;
		host = GetComponent("RoboRooster") as RoboRooster;
		carryCase = GetComponent("CarryCase") as CarryCase;
		hurtTransform = new Transform[hurtColliders.Length];
		for (int i=0; i < hurtColliders.Length; i++)
		{
			hurtTransform[i] = hurtColliders[i].transform;
			// Shots are reparented to our folder so they fall on their own, not with us.
			hurtTransform[i].parent = folder;
		}
	}
	
	//Reverts back to default mode
	private void SetIdle()
	{
		// Idle look: a light drip from the emitter.
		emitter.minEmission = 1;
		emitter.maxEmission = 8;
		emitter.localVelocity = new Vector3(0,-12,0);
		mode = SquidMode.IDLE;
		display.Play("Loop"); 
	}
	
	
	//This is a pretty complex object.
	public override void CentralUpdate( float dt )
	{
		//If we died, don't try to process anything.
		if (host.isAwake == false)
			return;
		
		//Handles good attacks.
		if (host.attackable.gotAttack && host.attackable.DelayedAttack(dt) == false)
		{
			if (host.attackable.attackPack.damage > 0)
			{
				// A hit pauses firing for 2 seconds and, below, the carrier's patrol too.
				hitReact.Countdown(2);
				Vector3 pos = myTransform.position;
				SharedInfo.effectsMarket.SpawnAtPosition(pos, Effect.EffectType.SPARKS);
				SharedInfo.effectsMarket.SpawnAtPosition(pos, Effect.EffectType.SMOKE_SMALL);
				SetIdle();
			}
			host.attackable.HarvestAttack();
		}
		
		
		//Moves the fired shots down, and recycles them once they drop far below us.
		for (int i=0; i< hurtColliders.Length; i++)
		{
			if (hurtColliders[i].enabled)
			{
				hurtTransform[i].position += new Vector3(0,-20*dt,0);
				// Shots drop 20 per second and are recycled 15 below us, parked 10 along z from
				// hurtSpawn.
				if (hurtTransform[i].position.y < myTransform.position.y - 15)
				{
					hurtColliders[i].enabled = false;
					hurtTransform[i].position = hurtSpawn.position + new Vector3(0,0,10);
				}
			}
		}
		
		//Stops the carrier's patrol while we react to a hit.
		carryCase.carrier.patrol.manualOff = hitReact.isRunning;
		
		//Runend for hit reaction timer
		hitReact.RunEnd(dt);
		
		//Shoot at hero.
		if (modeWait.isRunning == true && hitReact.isRunning == false)
		{	
			//While shooting, shots are released one after another spread over the mode timer.
			if (mode == SquidMode.SHOOT)
			{
				if (hurtIdx < hurtColliders.Length)
				{
					// Shots go out one per frame at most as the timer percent drops. With 4 shots
					// the thresholds are 0.95, 0.725, 0.5 and 0.275.
					if (modeWait.GetPercent() < 0.05f + (hurtColliders.Length-hurtIdx) * 0.9f/hurtColliders.Length)
					{
						hurtColliders[hurtIdx].enabled = true;
						hurtTransform[hurtIdx].position = hurtSpawn.position;
						hurtIdx++;
					}
				}
			}
			 
			//Does mode swaps when the mode timer ends.
			if (modeWait.RunEnd(dt) == true)
			{
				//Begin firing.
				if (mode == SquidMode.TELL)
				{
					emitter.minEmission = 400;
					emitter.maxEmission = 400;
					emitter.localVelocity = new Vector3(0,-20,0);
					mode = SquidMode.SHOOT;
					// The spill lands at x=10 or x=0 depending on facing.
					SharedInfo.effectsMarket.SpawnAtPosition(new Vector3(5+facingSign*5,myTransform.position.y-5,0),Effect.EffectType.OIL_SPILL);
					// Firing lasts half a second.
					modeWait.Countdown(.5f);
					hurtIdx = 0;
				}
				else if (mode == SquidMode.SHOOT) //Stop firing and go back to idle.
				{
					SetIdle();
				}	
			}
		}
		//Starts to fire once the player is no more than 10 below us.
		else if (mode == SquidMode.IDLE)
		{
			// Fires once the player is higher than 10 below us.
			if (SharedInfo.mainPlayer.y > myTransform.position.y - 10)
			{
				//Basically preps us to fire and picks the side we face.
				mode = SquidMode.TELL;
				modeWait.Countdown(1);
				display.Play("Squid_Tell_Fire");
				// Left of x=5 we face -1, otherwise +1.
				if (myTransform.position.x < 5)
				{
					facingSign = -1;
				}
				else
				{
					facingSign = 1;
				}
			}
		}
	}
}
