using UnityEngine;

//This is a carryable that has an offshoot FallingBreakable spawned by a pointSpawn.
public class RoboRooster : CUMonoBehaviour, Carryable, Spawnable
{
	public SpawnPointInterval spawnPoint;
	public Transform carryNode;
	private FallingBreakable childHold;
	private Transform childTransform;
	private CarryCase carryCase;
	
	public Transform roosterRoot;
	public Animation display;
	
	private Transform myTransform;
	private Transform folder;
	private bool isAttached;
	public Attackable attackable;
	
	//If set, attacks don't kill us.
	public bool blockDeath;
	
	//Allows us to throw ourselves out as debris when we fall.
	public bool tryDebris;
	
	//Delay between being hit and dying.
	private Timer deathWait;
	
	//A delay between spawns.
	private Timer spawnWait;
	
	//Debris we throw out.
	private Transform debris;
	
	public int GetDifficulty()
	{
		return 0;
	}
	
	void Start()
	{
		//Cache Cache Cache
		myTransform = transform;
		folder = transform.parent;
		carryCase = GetComponent("CarryCase") as CarryCase;
		// Registers as the load so carriers can call Fall and IsAttached on us.
		carryCase.load = this;
		isAwake = false;
	}
	
	public void KillSpawn()
	{
		//Nothing to do, we handle our own death.
	}
	
	public bool RequiresForce()
	{
		return false;
	}
	
	//Places us in the world.
	public Transform SpawnInSpace(Transform spawnSpace, SpawnPack pack)
	{
		attackable.HarvestAttack();
		isAwake = true;
		isAttached = true;
		myTransform.position = spawnSpace.position;
		// The zero localPosition overrides the world position above, leaving us at our parent's
		// origin.
		myTransform.localPosition = Vector3.zero;
		myTransform.rotation = Quaternion.identity;
		
		//Spawns the child we carry and attaches it to our carry node.
		if (spawnPoint != null)
		{
			childTransform = spawnPoint.ManualSpawn();
			if (childTransform != null)
			{
				childHold = childTransform.GetComponent("FallingBreakable") as FallingBreakable;
			}
			if (childHold != null)
			{
				// The child follows carryNode until childRelease clears parentHold.
				childHold.parentHold = carryNode;
			}
		}
		
		//Gets animation rolling.
		spawnWait.Countdown(1);
		display.Play("Loop");
		return myTransform;
	}
	
	//Explodes on worldspace
	public void Kill()
	{
		isAwake = false;
		childRelease();
		attackable.HarvestAttack();
	}
	
	private void childRelease()
	{
		if (childHold != null)
		{
			childHold.parentHold = null;
		}
		childHold = null;
		childTransform = null;
	}
	
	public override void WakeUp()
	{
		// Awake unless we are below the screen.
		isAwake = SharedInfo.cameraFocus.UnderScreen(myTransform.position) == false;
	}
	
	//Handles attacks, death, respawning the child and keeping it at the carry node.
	public override void CentralUpdate( float dt )
	{
		if (isAwake == true && SharedInfo.cameraFocus.UnderScreen(myTransform.position) == true)
			isAwake = false;
		
		if (attackable != null)
		{
			// DelayedAttack must report false before the hit is acted on.
			if (attackable.gotAttack && blockDeath == false && attackable.DelayedAttack(dt) == false)
			{
				if (attackable.attackPack.damage > 0)
				{
					attackable.AttackExecuted();
					// Fall runs now; Kill follows once the half-second wait ends.
					deathWait.Countdown(.5f);
					SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.SPARKS);
					Fall();
					attackable.HarvestAttack();
				}
				else
				{
					// Zero-damage hits are discarded without effect.
					attackable.HarvestAttack();
				}
			}
		}
		
		//How we kill self.
		if (deathWait.isRunning == true)
			if (deathWait.RunEnd(dt) == true)
				Kill();
		
		
		//Spawns a new child.
		if (spawnPoint != null)
		{
			// A gone or sleeping child is replaced every second, as RunReset restarts the wait.
			if (childTransform == null || childHold.isAwake == false)
			{
				if (spawnWait.isRunning == true)
				{
					if (spawnWait.RunReset(dt) == true)
					{
						childTransform = spawnPoint.ManualSpawn();
						if (childTransform != null)
						{
							childHold = childTransform.GetComponent("FallingBreakable") as FallingBreakable;
						}
						if (childHold != null)
						{
							childHold.parentHold = carryNode;
						}
					}
				}
			}
		}
		
		//Keeps the child at the carry node.
		if (childHold != null && childTransform != null && deathWait.isRunning == false)
		{
			childTransform.position = carryNode.position;
			childTransform.rotation = carryNode.rotation;
		}
	}
	
	public bool IsAttached()
	{
		return isAttached;
	}
	
	//When carried, we flap wings.
	public void PlayFlyLoop()
	{
		display.Play("Loop"); 
	}
	
	public void Fall()
	{
		//Breaks out of partnership.
		isAttached = false;
		
		//Back to our original folder.
		myTransform.parent = folder;
		myTransform.rotation = new Quaternion(0,180,0,0);
		
		//Polish
		Vector3 burst = new Vector3(0,5,-15);
		// The burst is pushed sideways by the attack direction when the fall came from a hit.
		if (attackable.gotAttack == true)
		{
			burst.x += attackable.attackPack.attackDir.x;
		}
		if (tryDebris)
		{
			debris = SharedInfo.debrisMarket.CreateDebris(myTransform.position, burst, new Vector3(100,100,100),myTransform,true);
		}
		// Without debris we smoke and park below the level instead.
		if (tryDebris == false || debris == null)
		{
			SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, Effect.EffectType.SMOKE);
			myTransform.position = new Vector3(0,-20,0);
		}
		childRelease();
		attackable.HarvestAttack();
	}
	
	public bool IsAlive()
	{
		return isAwake;
	}
}
