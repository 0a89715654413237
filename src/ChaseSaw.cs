/*
 * Drives a pooled saw enemy that rides a PatrolScript steered by ChasePatrol. It starts dead,
 * SpawnInSpace revives it at a spawn space, and CentralUpdate either kills it on attack, sending
 * debris, effects and camera focus to the blade and parking the body below the level, or flips the
 * chase aim offset and animation loop to match the patrol's vertical direction. Trigger hits are
 * forwarded to the chase.
 */
using UnityEngine;

public class ChaseSaw : CUMonoBehaviour, RemoteTriggerReciever, Spawnable
{
	public Animation display;
	public PatrolScript patrol;
	public ChasePatrol chase;
	public bool isDead;
	public Attackable attackable;
	public Transform child;
	public Transform blade;
	public Transform body;
	
	private Transform myTransform;
	public OffSwitch offSwitch;
	private Timer attackRush;
	private bool reset;

	public int GetDifficulty() { return 0; }

	void Start() 
	{
		// Dead until SpawnInSpace, so an unspawned instance stays asleep.
		isDead = true;
		myTransform = transform;
		if (display != null) 
		{
			display.Play("Loop_Up");
		}
	}
	
	/// <summary>
	/// Clearing reset makes the next update reset the patrol; the transform is placed before the
	/// blade so the blade centres on the new spot.
	/// </summary>
	public Transform SpawnInSpace(Transform spawnSpace, SpawnPack pack) 
	{
		isDead = false;
		reset = false;
		isAwake = true;
		patrol.data.doesPatrol = true;
		patrol.SpawnInSpace(spawnSpace, pack);
		myTransform.localScale = spawnSpace.localScale;
		myTransform.rotation = spawnSpace.rotation;
		myTransform.position = spawnSpace.position;
		blade.parent = myTransform;
		blade.position = myTransform.position;
		blade.rotation = Quaternion.identity;
		
		// The gate switch comes from the spawn height.
		offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(spawnSpace.position.y);
		
		return(myTransform);
	}
	
	public bool RequiresForce() 
	{
		return false;
	}
	
	public void KillSpawn() 
	{
		// nothing
	}
	
	public override void WakeUp()
	{
		// Unlike ChasePatrol, a missing switch keeps the saw asleep.
		isAwake = offSwitch != null && !offSwitch.OFF && !isDead;
	}
	
	public override void CentralUpdate(float dt) 
	{
		if (offSwitch == null || offSwitch.OFF || isDead) 
		{
			isAwake = false;
			return;
		}
		
		if (!reset) 
		{
			patrol.Reset(myTransform);
			reset = true;
		}

		if (attackable.gotAttack) 
		{
			// Death stops the patrol and the chase so neither moves the parked body.
			isDead = true;
			
			patrol.data.doesPatrol = false;
			patrol.manualOff = true;
			chase.isAwake = false;
			
			// Captured once so all effects share the spot where the blade was hit.
			Vector3 bladePos = blade.position;
			SharedInfo.debrisMarket.CreateDebris(
				bladePos,
				new Vector3(0, 100, 0),
				Vector3.zero,
				blade,
				false
			);
			SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.ROBOT, bladePos);
			SharedInfo.effectsMarket.SpawnAtPosition(bladePos, Effect.EffectType.SMOKE_SMALL);
			
			SharedInfo.cameraScrolling.LookAt(0.6f,blade, false, true);
			
			// Parked at y -20, out of play, until respawned.
			myTransform.position = new Vector3(0, -20, 0);
			if (display != null) 
			{
				display.CrossFade("Bounce");
			}
			
			attackable.HarvestAttack();
		}
		else 
		
		{
			// Moving down aims 2 above, moving up 2 below; CrossFade runs only when the other loop
			// is playing, not every update.
			if (patrol.localDirection.y < 0) 
			{
				chase.aimOffset.y = 2;
				if (display != null && display.IsPlaying("Loop_Up")) 
				{
					display.CrossFade("Loop_Down");
				}
			}
			else 
			{
				chase.aimOffset.y = -2;
				if (display != null && display.IsPlaying("Loop_Down")) 
				{
					display.CrossFade("Loop_Up");
				}
			}
			child.position = blade.position;
		}
	}
	
	public void RemoteTrigger(Collider other, int id) 
	{
		chase.RemoteTrigger(other, id);
	}
	
	public bool IsAlive() 
	{
		// Alive needs both: not dead and awake.
		return !isDead && isAwake;
	}
}
