/*
 * Runs a pooled breakable crate that falls, can be held, takes hits and can carry an explosive
 * fuse. SpawnInSpace places it with the pack's velocity and random spin; CentralUpdate then
 * handles the fuse, holding, rolling toward the centre, hit response with layer breakdown, keeping
 * x within the lane, the fall speed cap and leaving the bottom of the screen. Breaking, exploding
 * and falling off all end in TurnOff, which parks it at (20,-20,0) asleep. Its Attackable is set
 * to the PROJECTILE type that NinjaSlash marks.
 */
using UnityEngine;

public class FallingBreakable : CUMonoBehaviour, Spawnable
{
	public Vector3 gravity;
	public float terminalVelocity;
	public Timer checkStop;
	public CompoundMeshClient display;
	public AudioEffect.AudioEffectType breakAudio;
	public AudioEffect.AudioEffectType hitAudio;
	
	/// <summary>
	/// Upward boost of 17 that a sword hit gives in place of vertical speed; a quarter of it is
	/// added for destroyOnPortal crates.
	/// </summary>
	private Vector3 _yAdd;
	private Vector3 tmpVector;
	private float zRotationVelocity;
	public float zRotationDecay;
	public Vector3 exitVelocity;
	
	/// <summary>
	/// A hit is handled only while this timer is not running.
	/// </summary>
	private Timer damageTimer;
	private Attackable attackable;
	
	public Transform myTransform;
	public Vector3 myPosition;
	private GameObject myObject;
	private Rigidbody myRigidbody;
	private Vector3 baseScale;
	public Transform parentHold;
	public bool spawnBlock;
	public bool destroyOnPortal;
	
	public bool doesXplode;
	public float fuseLength;
	public Effect.EffectType xlpodeEffect = Effect.EffectType.EXPLOSION;
	public ParticleEmitter fuseEmitter;
	public bool fuseOnStart;

	private Timer fuseTime;
	public bool rollToCenter;
	public int difficulty;
	public float debrisDirectionZ = 1.0f;
	public float debrisDirectionY = 1.0f;

	public int GetDifficulty() { return difficulty; }
	/// <summary>
	/// Components are found by name; marking the Attackable PROJECTILE is what lets NinjaSlash
	/// target it.
	/// </summary>
	void Start() 
	{
		if (display == null) {
			display = GetComponent("CompoundMeshClient") as CompoundMeshClient;
		}
		attackable = GetComponent("Attackable") as Attackable;
		if (attackable != null) {
			attackable.type = AttackPack.AttackType.PROJECTILE;
		}
		myTransform = transform;
		myRigidbody = rigidbody;
		damageTimer.Countdown(0.2f);
		// Random z spin in -5..5 unless the crate is portal-destroyed.
		if (!destroyOnPortal) {
		tmpVector = myRigidbody.angularVelocity;
		tmpVector.z = (Random.value - 0.5f) * 10f;
		myRigidbody.angularVelocity = tmpVector;
		}
		myObject = gameObject;
		_yAdd = new Vector3(0f,17f,0f);
	}
	
	public bool IsAlive() 
	{
		return isAwake;
	}
	
	// A parked crate stays asleep through the slow pass; only SpawnInSpace wakes it.
	public override void WakeUp() 
	{
	}
	
	public bool RequiresForce() 
	{
		return spawnBlock;
	}
	
	public void KillSpawn() 
	{
	}
	
	public Transform SpawnInSpace(Transform spawnSpace, SpawnPack pack) 
	{
		if (attackable != null) 
		{
			// Drops any attack pending from a previous life.
			attackable.HarvestAttack();
		}
		isAwake = true;
		// Any fuse from a previous life is ended before fuseOnStart may restart it.
		fuseTime.End();
		if (fuseOnStart) 
		{
			fuseTime.Countdown(fuseLength);
		}
		// Runs Start when the crate is spawned before Unity has started it, so the cached
		// rigidbody exists.
		if (myRigidbody == null) 
		{
			Start();
		}
		tmpVector = myRigidbody.angularVelocity;
		// Each axis spins at a random rate in -5..5.
		tmpVector.x = (Random.value - 0.5f) * 10f;
		tmpVector.y = (Random.value - 0.5f) * 10f;
		tmpVector.z = (Random.value - 0.5f) * 10f;
		myRigidbody.angularVelocity = tmpVector;
		myRigidbody.velocity = pack.velocity;
		myTransform.position = spawnSpace.position;
		myPosition = spawnSpace.position;
		myTransform.rotation = spawnSpace.rotation;
		// The crate's own scale from its first spawn times the spawn space's, so it does not
		// compound with each respawn of the same object.
		if (baseScale == Vector3.zero)
		{
			baseScale = myTransform.localScale;
		}
		myTransform.localScale = new Vector3(
			baseScale.x * spawnSpace.localScale.x,
			baseScale.y * spawnSpace.localScale.y,
			baseScale.z * spawnSpace.localScale.z
		);
		if (display != null) 
		{
			display.StartLayer();
			display.UnHighlightMesh();
		}
		return (myTransform);
	}
	
	public void Portal(Vector3 position, Vector3 velocity) 
	{
		myRigidbody.position = position;
		myRigidbody.velocity = velocity;
	}
	
	/// <summary>
	/// Only portal-destroyed crates are deactivated; others are left as they are.
	/// </summary>
	public void PortalDestory() 
	{
		if (destroyOnPortal) 
		{
			myObject.SetActiveRecursively(false);
			myRigidbody.Sleep();
		}
	}
	
	public void Esplode() 
	{
		// The awake check makes a second call a no-op, since TurnOff clears isAwake, so one crate
		// scores one point.
		if(isAwake) 
		{
			if(SharedInfo.scoreboard != null) 
			{
				SharedInfo.scoreboard.AddPoint(1);
			}
			myPosition = myTransform.position;
			SharedInfo.effectsMarket.SpawnAtPosition(myPosition, xlpodeEffect);
			SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.WOOD_LARGE, myPosition);
			SharedInfo.audioMarket.PlayEffect(myPosition, breakAudio);
			if (attackable != null)
			{
				attackable.HarvestAttack();
			}
			TurnOff();
		}
	}
	
	public override void CentralUpdate(float dt) 
	{
		if (!isAwake) 
		{
			// Kept asleep every update so parked crates do not drift.
			myRigidbody.Sleep();
			return;
		}
		
		// A running fuse frees the crate from its holder and keeps it highlighted until RunEnd
		// reports the end.
		if (doesXplode && fuseTime.isRunning) 
		{
			parentHold = null;
			if (display != null) 
			{
				display.HighlightMesh();
			}
			if (fuseTime.RunEnd(dt)) 
			{
        Esplode();
			}
		}
		
		// A held crate that has any velocity is stilled and snapped back to its holder.
		if (parentHold != null) 
		{
			if (myRigidbody.velocity.magnitude > 0) 
			{
				myRigidbody.velocity = Vector3.zero;
				myRigidbody.angularVelocity = Vector3.zero;
				myRigidbody.position = parentHold.position;
				myRigidbody.rotation = parentHold.rotation;
			}
			myRigidbody.WakeUp();
		}
		
		// Only at zero vertical speed: past x 6 it gets -10 x velocity and -1000 z spin, below x 4
		// the reverse; 4..6 is left alone.
		if (myRigidbody.velocity.y == 0 && rollToCenter) 
		{
			if (myRigidbody.position.x > 6) 
			{
				myRigidbody.angularVelocity -= new Vector3(0f,0f,1000f);
				myRigidbody.velocity -= new Vector3(10f,0f,0f);
			} 
			else if (myRigidbody.position.x < 4) 
			{
				myRigidbody.angularVelocity += new Vector3(0f,0f,1000f);
				myRigidbody.velocity += new Vector3(10f,0f,0f);
			}
		}

		myPosition = myTransform.position;
		damageTimer.RunEnd(dt);

		// A hit needs an attack whose delay has passed and an idle damage timer.
		if (attackable != null && attackable.gotAttack && 
			!attackable.DelayedAttack(dt) && !damageTimer.isRunning) 
		{
			damageTimer.Reset();

			// Keeps y and z, replaces x with the attack direction's x, and adds its y and z; a
			// sword sets y to 17. E.g. velocity (3,-4,0), sword dir (3,0,0) gives (3,17,0); a
			// destroyOnPortal crate then gets (6,21.25,0).
			tmpVector = myRigidbody.velocity;

			tmpVector.x = 0;
			
			tmpVector += attackable.attackPack.attackDir;
			if (attackable.attackPack.attackType == AttackPack.AttackType.SWORD) 
			{
				tmpVector.y = 0;
				tmpVector += _yAdd;
			}
			if (destroyOnPortal) 
			{
				tmpVector += _yAdd/4;
				tmpVector.x *= 2;
			}
			
			myRigidbody.velocity = tmpVector;
			
			tmpVector = rigidbody.angularVelocity;
			// Spin grows against the hit's x direction, scaled by terminalVelocity.
			tmpVector.z -= attackable.attackPack.attackDir.x * terminalVelocity;
			myRigidbody.angularVelocity = tmpVector;
			
			attackable.AttackExecuted();
			SharedInfo.effectsMarket.SpawnAtPosition(myPosition, Effect.EffectType.HIT);
			// Breaking needs damage above 1, or any damage while a fuse burns; NinjaSlash sends 2.
			if (attackable.attackPack.damage > 1 || (fuseTime.isRunning && attackable.attackPack.damage > 0)) 
			{
				if (exitVelocity.magnitude > 0f) 
				{
					tmpVector = myRigidbody.velocity;
					tmpVector += exitVelocity;
					myRigidbody.velocity = tmpVector;
				}
				
				SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.WOOD, myPosition);
				if (display != null) 
				{
					// BreakDownLayer is always called first; a false result or a burning fuse
					// destroys the crate, exploding it if it has a fuse going, otherwise scoring
					// and turning it off.
					if (!display.BreakDownLayer() || fuseTime.isRunning == true) 
					{
						if(doesXplode && fuseTime.isRunning) 
						{
							Esplode();
						}
						else 
						{
							if(SharedInfo.scoreboard != null) 
							{
								SharedInfo.scoreboard.AddPoint(1);
							}
							SharedInfo.effectsMarket.SpawnAtPosition(myPosition, Effect.EffectType.SMOKE_SMALL);
							SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.WOOD_LARGE, myPosition);
							SharedInfo.audioMarket.PlayEffect(myPosition, breakAudio);
							TurnOff();
						}
					}
					else if (display != null) 
					{
						display.UnHighlightMesh();
						// An explosive crate lights its fuse on the first break it survives.
						if (doesXplode) 
						{
							fuseTime.Countdown(fuseLength);
							display.HighlightMesh();
							fuseEmitter.emit = true;
						}
						// The second extra mesh flies off one unit in front, its x speed aimed at
						// x 5, e.g. from x 7 it gets -2.
						if (display.GetExtras().Length > 1) 
						{
							SharedInfo.debrisMarket.CreateDebris(
								myRigidbody.position + new Vector3(0, 0, 1), 
								new Vector3(5 - myRigidbody.position.x, 6 * debrisDirectionY, -12 * debrisDirectionZ),
								new Vector3(500,500,500),
								display.compoundMesh,
								display.GetExtras()[1], 
								true);
						}
					}
				}
			}
			SharedInfo.audioMarket.PlayEffect(myPosition, hitAudio);
			attackable.HarvestAttack();
		}
		if (parentHold == null) 
		{
			// Outside 2..8, x speed is nudged toward 5 by (5 - x) * dt * 0.5, e.g. x 9 at dt 0.02
			// gives -0.04; x is hard-held to 0..10.
			if ((myRigidbody.position.x < 2) || (myRigidbody.position.x > 8)) 
			{
				tmpVector = myRigidbody.velocity;
				tmpVector.x += (5 - myRigidbody.position.x) * dt * 0.5f;
				myRigidbody.velocity = tmpVector;
				
				if(myRigidbody.position.x < 0) 
				{
					tmpVector = myRigidbody.position;
					tmpVector.x = 0;
					myRigidbody.position = tmpVector;
				}
				if(myRigidbody.position.x > 10) 
				{
					tmpVector = myRigidbody.position;
					tmpVector.x = 10;
					myRigidbody.position = tmpVector;
				}
			}
		}

		// Caps only downward speed; rising is unlimited.
		if (myRigidbody.velocity.y < -terminalVelocity) 
		{
			tmpVector = myRigidbody.velocity;
			tmpVector.y = -terminalVelocity;
			myRigidbody.velocity = tmpVector;
		}
		
		// Spawn blocks and held crates are never turned off for leaving the screen.
		if (!spawnBlock && parentHold == null && 
			SharedInfo.cameraFocus.UnderScreen(myPosition)) 
		{
			TurnOff();
		}
	}
	
	public void TurnOff() 
	{
		isAwake = false;
		rigidbody.Sleep();
		// Both rigidbody and transform are parked so the move takes effect at once.
		myRigidbody.position = new Vector3(20, -20, 0);
		myTransform.position = new Vector3(20, -20, 0);
		fuseTime.End();
		if (fuseEmitter != null) 
		{
			fuseEmitter.emit = false;
		}
		if (display != null) 
		{
			display.StopLayer();
			display.UnHighlightMesh();
		}
	}
	
	/// <summary>
	/// A Destroy trigger drains layers until BreakDownLayer returns false, then parks the crate
	/// without TurnOff's fuse and display cleanup.
	/// </summary>
	private void OnTriggerEnter(Collider other) 
	{
		if (other.CompareTag("Destroy")) 
		{
			while (display != null && display.BreakDownLayer()) 
			{
				display.BreakDownLayer();
			}
			isAwake = false;
			myRigidbody.position = new Vector3(20, -20, 0);
		}
	}
}
