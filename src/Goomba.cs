using UnityEngine;

//Basic Slow enemy that carries a log around on its patrol.
//Taken out by a stomp or any hit stronger than 1 damage.

public class Goomba : LevelDataBehavior, RemoteTriggerReciever, Spawnable
{   
	/// <summary>
	/// Serialized level data; CopyData and GetPrimitive hand this same object in and out.
	/// </summary>
	public GoombaPrimitive data;
	
	//Animation for the body, it has some get up and stopping animations.
	public Animation display;
	
	//List of meshes for Logs
	public MeshSwap[] carryMesh;
	public int carryMeshType;
	
	//Object that moves us along our patrol points.
	private PatrolScript patrol;
	
	//Modes the Goomba switches between.
	enum GoombaMode 
	{
		MOVE = 0,
		WAIT = 1,
		FALL = 2,
	}
	private GoombaMode mode;
	
	//Direction the Goomba falls when it gets hit
	private Vector3 fallSpeed;
	
	//Timer to track when mode should change.
	private Timer timer;
	
	//How long the fall animation takes.
	private Timer deathWait;
	
	//Gate off switch for the vertical layer we spawned on.  While it is off, we sleep.
	public OffSwitch offSwitch;
	
	//How we know if we got hit.
	private Attackable attackable;
	
	//Transforms of Logs that fall from the bottom of the robot.
	public Transform[] breakLogs;
	
	//Renderer for the falling logs.
	private MeshRenderer[] breakLogRender;
	
	//The log the robot is carrying around literally.
	public Transform holdLog;
	
	//The main parent node of the logs.
	public Transform holdLogParent;
	
	//Offset and rotation of the Log, restored every time we spawn.
	public Vector3 holdLogOffset;
	private Quaternion holdRotation;
	
	//Cached for effeciency.
	private Transform myTransform;
	private GameObject myObject;
	
	public int GetDifficulty()
	{
		return 0;
	}
	
	public override void CopyData( LevelPrimitive dataIn ) {
		data = dataIn as GoombaPrimitive;
	}
	
	public override LevelPrimitive GetPrimitive() { 
		return data;
	}
	
	//We count as alive while awake and within range of the player's height.
	public bool IsAlive()
	{
		if (isAwake == false)
			return isAwake;
		
			// Counts as alive only within 20 below to 40 above the player's height. A player at
			// y=100 keeps us alive from y=80 to y=140.
			if (myTransform.position.y < SharedInfo.mainPlayer.y - 20)
				return false;
			if (myTransform.position.y > SharedInfo.mainPlayer.y + 40)
				return false;
		
		return isAwake;
	}
	
	//Kill Spawn is called when a spawn object needs to die.
	public void KillSpawn()
	{
		// Goes through Stomp so effects, parking and gate release match a normal stomp.
		Stomp();
	}
	
	//Require Force is called when the object has to be Spawned differently.  Goomba isn't that kind of object, so we return false.
	public bool RequiresForce()
	{
		return false;
	}
	
	//This is where the spawning actually takes place, and everything is set in the correct resting place.
	public Transform SpawnInSpace(Transform spawnSpace, SpawnPack pack)
	{
		//We're using both in the initialization here.
		patrol.SpawnInSpace(spawnSpace,pack);
		// Spawning may reuse a deactivated object, so it is switched back on before use.
		if (myObject.active == false)
			myObject.SetActiveRecursively(true);
		
		//All the timers and displays are set to active.
		timer.Countdown(data.waitTime);
		mode = GoombaMode.WAIT;
		isAwake = true;
		myTransform.position = spawnSpace.position;
		myTransform.localScale = spawnSpace.localScale;
		display.Play("Inch_Worm_Idle"); 
		
		//The patrol is turned back on.
		patrol.manualOff = false;
		
		//The Goomba rests for the wait time, then goes in one direction,
		//pauses, then goes back the other direction.
		patrol.data.pause = data.waitTime;
		// A speed of 0 makes each leg take data.moveTime whatever the distance.
		// PatrolScript.SpawnInSpace only recalculates patrolTime when speed is not 0.
		patrol.data.patrolSpeed = 0;
		patrol.data.patrolTime = data.moveTime;
		patrol.data.doesLoop = false;
		// Must follow the data writes above, since Reset runs ReachedPatrol, which reads pause,
		// speed and time.
		patrol.Reset(spawnSpace);
		
		//Reset logs
		holdLog.localPosition = holdLogOffset;
		holdLog.localRotation = holdRotation;
		
		// Clears any attack left over from before the spawn so we don't die on the first update.
		attackable.HarvestAttack();
		// Stomp leaves offSwitch null, and null keeps us asleep, so only a fresh spawn can wake us
		// again.
		offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(myTransform.position.y);
		return myTransform;
	}
	
	//Start is called before the first frame update
	void Start()
	{
		//Links all the variables up and turns off the timer.
		myTransform = transform;
		myObject = gameObject;
		attackable = GetComponent("Attackable") as Attackable;
		attackable.type = AttackPack.AttackType.STOMP;
		patrol = GetComponent("PatrolScript") as PatrolScript;
		timer.Countdown(data.waitTime);
		isAwake = false;
		
		fallSpeed.y = -10;
		holdLog.parent = holdLogParent;
		// Captured under holdLogParent, as the local rotation SpawnInSpace restores.
		holdRotation = holdLog.localRotation;
		breakLogRender = new MeshRenderer[breakLogs.Length];
		for (int i=0; i < breakLogs.Length; i++)
		{
			breakLogRender[i] = breakLogs[i].renderer as MeshRenderer;
			Vector3 scale = breakLogs[i].localScale;
			scale.y = Mathf.Abs(scale.y);
			breakLogs[i].localScale = scale;
		}
		
		//Puts the timer into the wait status.
		timer.End();
		mode = GoombaMode.WAIT;
		display.Play("Inch_Worm_Idle");
		
		//And turns on the different colored logs that we play around with.
		for (int i=0; i < carryMesh.Length; i++)
		{
			// Only the mesh at index carryMeshType is shown. An index outside the array shows
			// none.
			carryMesh[i].SetActive(i == carryMeshType);
		}
	}
	
	public override void WakeUp()
	{
		//If offSwitch is null at this point, we have been stomped and stay asleep.
		isAwake = offSwitch != null && !offSwitch.OFF;
	}
	
	public override void CentralUpdate( float dt )
	{
		// isAwake is cleared here and only WakeUp or SpawnInSpace set it back.
		if (isAwake == false || offSwitch == null || offSwitch.OFF == true)
		{	
			isAwake = false;
			return;
		}
		
		//If a patrol exists, and our timer runs out, We do some things
		if (patrol.patrolPoints.Length > 1 && timer.RunEnd( dt ))
		{
			if (mode == GoombaMode.MOVE)
			{
				//Start our waiting phase
				mode = GoombaMode.WAIT;
				timer.Countdown(data.waitTime);
				display.CrossFade("Inch_Worm_Move_Prep");
			}
			else if (mode == GoombaMode.WAIT)
			{
				//Start our moving phase
				mode = GoombaMode.MOVE;
				timer.Countdown(data.moveTime);
				display.CrossFade("Inch_Worm_Move");
			}
		}
		
		//Normal movement rotates the log in the direction of the patrol.
		if (timer.isRunning && mode == GoombaMode.MOVE)
		{
			// Log roll follows patrolDirection, so it reverses on the way back. moveSpeed.y of 2
			// turns it by 10 per second.
			holdLog.RotateAroundLocal(Vector3.forward, 5 * data.moveSpeed.y * dt * patrol.patrolDirection);
		}
		
		//When attacked, die!
		if(attackable.gotAttack)
		{
			Attack(attackable.attackPack);
			attackable.HarvestAttack();
		}
	}
	
	public void Attack(AttackPack packIn)
	{	
		//Basically if the Attack is a stomp or a damage over 1 we die.
		if (packIn.attackType == AttackPack.AttackType.STOMP || packIn.damage > 1)
		{
			Stomp();
			return;
		}
	}	
	
	//Basically the "Good" way to die, but not the Only way we die.
	public void Stomp()
	{
		//All animation stops
		display.Stop();

		//We're cold
		isAwake = false;
		
		//We fall away
		timer.End();
		mode = GoombaMode.FALL;
		Vector3 pos = myTransform.position;
		SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.ROBOT, pos);
		
		//Death effect, rotated by our distance from the screen center.
		Effect newEffect = SharedInfo.effectsMarket.SpawnAtPosition(pos, Effect.EffectType.GOOMBA);
		if (newEffect != null)
		{
			// Tilts the effect by our x offset from 5. At x=8 the tilt is -3.
			newEffect.SetForceRotation(new Vector3(5 - pos.x, 0, 0));
			newEffect.SetEffectRotation(new Vector3(5 - pos.x, 0, 0));
		}
		// Parked below the level, and the patrol is stopped so it doesn't pull us back.
		myTransform.position = new Vector3(0,-20,0);
		patrol.manualOff = true;
		myTransform.localScale = Vector3.one;
		
		//We no longer have access to our Gate manager.
		offSwitch = null;
	}
	
	//The player touching one of our triggers while we are awake takes us out.
	public void RemoteTrigger(Collider other, int id)
	{
		//Checks Player tag, then if Awake.
		if (other.CompareTag("Player") && isAwake == true)
		{
			// The awake check above keeps triggers on a dead Goomba from stomping it again.
			Stomp();
		}
	}	
}
