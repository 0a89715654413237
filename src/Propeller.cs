using UnityEngine;

//Enemy, a patroller that carries items and rises away when gripped.
public class Propeller : CUMonoBehaviour, RemoteTriggerReciever,Spawnable
{
	//Patrol is how we move around, Rise tells us we got gripped, so pull up, and off is dead.
	public enum PropellerMode { PATROL = 0, RISE, CHASE, OFF }
	public PropellerMode mode;
	
	//Parent script for movement in the level.
	public PatrolScript patrol;
	
	//Chase Patrol module to change patrols.
	public ChasePatrol chase;
	
	//Animation for the propeller flying in place.
	public Animation display;
	
	//The propeller part.
	public Transform propeller;
	
	//The part of propeller that stands for where stuff gets carried.
	public Transform carryNode;
	
	//The object we carry.  It gets parented to carryNode.
	public Transform carryMe;
	
	//The carryCase of the object we carry, whose load falls when we die.
	public CarryCase carryable;
	
	private float tmpSpeed;
	
	//If set, we die as soon as we lose our load.
	public bool dieWithoutCarry;
	
	//How we know we got blocked.
	public Attackable attackable;
	
	//Grip is how the hero grabs us.  gripType is BOTTOM while carrying, and TOP once our load is released.
	public Gripable grip;
	
	private Timer delayedSlash;
	
	//Cached for efficiency.
	private Transform myTransform;
	
	//Where we were spawned.
	private Vector3 spawnHome;
	
	//Spawn point for the object we carry, spawned manually when we spawn.
	public SpawnPointInterval spawnPoint;
	
	//While this is off, we die.
	public OffSwitch offSwitch;
	
	//True if we came with our own off switch instead of the vertical gate's one.
	private bool ownOffSwitch;
	
	//How fast we lift when someone grips us.
	public float riseSpeed = 5;
	
	public int GetDifficulty()
	{
		return 0;
	}
	
	void Start()
	{
		//Gets all our components set up for the wild.
		CarryObject();
		myTransform = transform;
		attackable = GetComponent("Attackable") as Attackable;
		// The shared debris market is set from a scene search each time a Propeller starts.
		SharedInfo.debrisMarket = FindObjectOfType(typeof(DebrisMarket)) as DebrisMarket;
		isAwake = false;
		
		//Our carried object is only spawned by us.
		if(spawnPoint)
		{
			// The carried object's spawn point only fires through our ManualSpawn call.
			spawnPoint.data.manualSpawn = true;
		}
		
		//Chase Patrol might or might not be on the same game object as the patrol.
		patrol.data.doesPatrol = true;
		if (chase == null)	
			chase = patrol.GetComponent("ChasePatrol") as ChasePatrol;
		
		if (offSwitch != null)
		{
			// A switch set in the inspector is kept for good; Kill only drops gate switches.
			ownOffSwitch = true;
		}
	}
	
	//This is called if we're being killed without the warning of a death and also without spawning in new
	public void KillSpawn()
	{
		// Only an awake propeller is killed, so a dead one isn't killed twice.
		if (isAwake == true)
			Kill();
	}
	
	
	//Spawns us into play.
	public Transform SpawnInSpace(Transform spawnSpace, SpawnPack pack)
	{
		//Animation is on looping.
		isAwake = true;
		display.Play("Propeller_FlyLoop");
		
		//Matches up the Gate keys so that we match our containing gates
		if (!ownOffSwitch)
		{
			// Gate switch chosen by spawn height, so we die with the gate we spawned in.
			offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(spawnSpace.position.y);
		}
		
		patrol.data.doesPatrol = true;
		patrol.SpawnInSpace(spawnSpace, pack);
		if (spawnPoint != null)
		{
			spawnPoint.SetPatrols(pack.patrols);
		}
		
		//This basically puts in our box that we carry when we first get spawned
		if(spawnPoint)
		{
			spawnPoint.isAwake = true;
			if (spawnPoint != null)
			{
				carryMe = spawnPoint.ManualSpawn();
			}
		}
		
		//Attaches the carried object.
		CarryObject();
		
		//Sets us to defaults.
		mode = PropellerMode.PATROL;
		// Runs after patrol.SpawnInSpace so it resets onto the pack's patrol points.
		patrol.Reset(spawnSpace);
		patrol.manualOff = false;
		// Recorded after the reset, so it is the patrol's starting point.
		spawnHome = myTransform.position;
		return myTransform;
	}
	
	//Attaches the carried object to our carry node.
	public void CarryObject()
	{
		if (carryMe != null)
		{
			carryMe.parent = carryNode;
			carryMe.localPosition = Vector3.zero;
			// The carried object must have a CarryCase component.
			carryable = carryMe.GetComponent("CarryCase") as CarryCase;
			carryable.carrier = this;
			grip.gripType = GripType.BOTTOM;
		}
	}
	
	//When free of attack, RELEASE THE CHILDREN :D
	public void ReleaseLoad()
	{
		// Only drops our reference and flips the grip; the load itself is not made to fall here.
		carryable = null;
		grip.gripType = GripType.TOP;
		if (dieWithoutCarry)
			Kill();
	}
	
	//We DIE.
	public void Kill()
	{
		//We spark balloon with effects.
		Vector3 boomPos = myTransform.position;
		
		SharedInfo.effectsMarket.SpawnAtPosition(boomPos, Effect.EffectType.SPARKS);
		SharedInfo.effectsMarket.SpawnAtPosition(boomPos, Effect.EffectType.SMOKE_SMALL);
		
		//Releases the gate's off switch.
		if (!ownOffSwitch)
		{
			// Gate switches are dropped, while our own is kept so IsAlive can still read it.
			offSwitch = null; //We lost our parent.
		}
		
		//We are off.
		isAwake = false;
		
		//Our load falls from where it is, then we fall away.
		if (carryable != null && carryable.load != null)
			carryable.load.Fall();
		myTransform.position = new Vector3(0,-20,0);
		mode = PropellerMode.OFF;
		
		patrol.manualOff = true;
	}
	
	//this is a checker to make sure we have an offSwitch, and it isn't off yet
	public override void WakeUp()
	{
		isAwake = IsAlive();
	}
	
	//Updates things like rising, being killed, and how we die.
	public override void CentralUpdate( float dt )
	{
		if (attackable != null && attackable.gotBlocked == true)
		{
			//If we got blocked while gripped or rising, we die.
			if (grip.isGrip == true || mode == PropellerMode.RISE)
			{
				attackable.gotBlocked = false;
				Kill();
			}	
		}
		//If we're dead, we won't process the rest of these commands.
		if (isAwake == false || mode == PropellerMode.OFF)
			return;
		
		if (offSwitch != null && offSwitch.OFF == true)
		{
			mode = PropellerMode.OFF;
			Kill();
		}
		
		//The patrol only runs while we are patrolling.
		patrol.manualOff = (mode != PropellerMode.PATROL);
		
		if (mode == PropellerMode.PATROL)
		{
			//If we were in patrol but somehow someone detached the items from us, we autorelease our grip
			if (carryable != null && carryable.load != null && carryable.load.IsAttached() == false)
			{
				ReleaseLoad();
			}
			
			//At this point if someone gripped us, we enter the RISE mode.
			if (grip.isGrip == true)
				mode = PropellerMode.RISE;
		}
		
		//Allows us to rise when RISE is the mode.
		if (mode == PropellerMode.RISE)
		{
			Vector3 risePosition = myTransform.position;
			// riseSpeed 5 at 60 frames per second lifts about 0.083 per frame.
			risePosition.y += dt * riseSpeed;
			myTransform.position = risePosition;
		}
	}
	
	public bool RequiresForce()
	{
		return false;
	}
	
	public bool IsAlive()
	{
		if (isAwake == false)
			return false;
		//Either we have an off switch or
		if (offSwitch != null)
			return !offSwitch.OFF;
		//We care about the camera setting.
		return SharedInfo.cameraFocus.OnScreen(myTransform.position);
	}
	
	public void RemoteTrigger(Collider other, int idx)
	{
		// Any collider tagged Grip entering our trigger kills us.
		if (other.CompareTag("Grip"))
		{
			Kill();
		}
	}
	
}
