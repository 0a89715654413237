using UnityEngine;

[System.Serializable]
public class PatrolScriptPrimitive : LevelPrimitiveAbstract
{
	//Local positions of all patrol points.
	public Vector3[] patrolPoints;
	
	//If false, we stay at the first patrol point.
	public bool doesPatrol;
	
	//When the path is done, should it snap back to the first point
	public bool doesSnap;
	
	//Travels in a random direction, never patrolling a full loop.
	public bool isRandom;
	
	//Currently unused.
	public float pointRadius;
	
	//Speed of the current patrol node
	public float patrolSpeed;
	
	//Time of the Current pause in traveling
	public float patrolTime;
	
	//Direct manip for most all patrollers with Sync feature checkboxes
	public float patrolOffset;
	public bool needSync;
	
	//After we finish the patrol, should we start back at the first patrol?
	public bool doesLoop = true;
	
	//Time to wait on a node
	public float pause = 2;
}

//Patroller, that moves among different locations, or loops constantly.  Has modification for being idle or not as well as percentages.
//This causes many enemies to go in and out of sync with eachother.  This class
//can be used to other things as well, like bridges, or moving platforms. 

public class PatrolScript : LevelDataBehavior
{
	public PatrolScriptPrimitive data;
	
	//List of all transforms
	public Transform[] patrolPoints;
	
	//While this is off, we don't patrol.
	public OffSwitch offSwitch;
	
	//Keeps track of if we should manually turn off, like in a SpawnPoint, and the patrols are set to patrolling too soon.
	public bool manualOff;
	
	//If set, we take the vertical gate's off switch for our height.
	public bool GateOffSwitch;
	
	//Object that helps the Patrol Chase around the patrol system.
	private ChasePatrol chase;
	
	//Pause on a node, and travel time between nodes.
	public Timer pause;
	private Timer timer;
	
	//Where the enemy is now, and where we want him to go.
	private int currentPatrol, goalPatrol;
	private int patrolCount;
	
	//1 or -1.  Direction you are in the list of nodes.
	public int patrolDirection;
	
	//Vector from the current node to the goal node.
	public Vector3 localDirection;
	
	//Eased progress from patrolpoint to patrol point so the position can be lerped along.
	private float progress;
	
	//Cached for efficiency
	private Transform myTransform;
	
	//A primitive that determines what points this patroller uses.
	public override LevelPrimitive GetPrimitive() { 
		// Rebuilt from the live transforms on every call, so moved points are what gets saved.
		data.patrolPoints = new Vector3[patrolPoints.Length];
		for (int i=0; i < patrolPoints.Length; i++)
		{
			data.patrolPoints[i] = patrolPoints[i].localPosition;
		}
		return data;
	}
	
	//Copy in
	public override void CopyData( LevelPrimitive dataIn ) {
		data = dataIn as PatrolScriptPrimitive;
		
		//We always want 1 object per primitive slot.
		patrolPoints = new Transform[data.patrolPoints.Length];
		for (int i=0; i < patrolPoints.Length; i++)
		{
			if (patrolPoints[i] == null)
			{
				patrolPoints[i] = new GameObject().transform;
				patrolPoints[i].transform.parent = transform.parent;
			}
			patrolPoints[i].localPosition = data.patrolPoints[i];
		}
	}

	void Start()
	{
		//We caches, and we love caching
		myTransform = transform;
		
		//If it's null, we try getting an offswitch, which might fail.
		if (offSwitch == null)
			offSwitch = GetComponent("OffSwitch") as OffSwitch;
		
		//If that failed, we don't worry about it.
		if (offSwitch != null)
		{
			//This copys over the layerDefault which spawners with gates rely on.
			offSwitch.layerDefault = LayerMask.LayerToName(gameObject.layer);
			// The patrol starts switched off and stays asleep until the switch turns on.
			offSwitch.TurnOff();
		}
		
		//We just want the Chase Mode component around if it exists.
		chase = GetComponent("ChasePatrol") as ChasePatrol;
		
		//Directions are changed as appropriate but we define positve patrolling as 1 and negative as -1.
		patrolDirection = 1;
		
		//ManualOff lets our system SpawnInSpace() without triggering the patrol first.
		if (!manualOff)
			Reset(myTransform);
	}
	
	public void Reset(Transform newTransform)
	{
		if (patrolPoints != null && patrolPoints.Length > 0 && patrolPoints[0] != null)
		{
			//Transports to patrolPoint[0]
			myTransform.position = patrolPoints[0].position;
			currentPatrol = 0;
			patrolDirection = 1;
			goalPatrol = 0;
			
			//Sets up the patrol, which moves us to [0] 
			ReachedPatrol();
		}
		// After the reset to point 0 above, random patrols jump straight to the first chosen goal
		// and pick the next one. This needs at least one patrol point.
		if (data.isRandom)
		{
			myTransform.position = patrolPoints[goalPatrol].position;
			ReachedPatrol();
		}
	}
	
	//Takes in multiple patrol points
	public void SpawnInSpace(Transform spawnSpace, SpawnPack pack)
	{
		isAwake = true;
		// doesPatrol is true only when the pack brings patrol points.
		data.doesPatrol = (pack.patrols == null) == false;
		patrolPoints = pack.patrols;
		if (chase != null)
		{
			chase.SetPatrols(pack.patrols);
			chase.chaseIsOn = pack.chaseIsOn;
		}
		
		//We can only patrol if we have patrol points
		manualOff = (patrolPoints == null) || patrolPoints.Length == 0;
		
		if (patrolPoints != null && patrolPoints.Length == 2 && data.patrolSpeed != 0f)
		{
			//Recalculate time, based on distance and speed.
			data.patrolTime =  (patrolPoints[0].position - patrolPoints[1].position).magnitude / data.patrolSpeed;
		}
		
		if (GateOffSwitch == true)
		{
			offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(myTransform.position.y);
		}
	}
	
	//This is a pretty complicated function.
	//It figures out our goal point
	//And determines how much time to spend based on speed or time, (often speed is 0)
	//And it tries to sync up the timeframes so that patrollers in sections one after another seem to be travelling in waves.
	private void ReachedPatrol()
	{
		currentPatrol = goalPatrol;
		if (data.isRandom)
		{
			//Random logic is simple.
			goalPatrol = (int) (Random.value * (patrolPoints.Length-1));
			if (goalPatrol == currentPatrol)
				goalPatrol = (goalPatrol+1) % patrolPoints.Length;
		}
		else if (currentPatrol == 0 && patrolDirection == -1)
		{
			//The 0 point is an edge case, as it doesn't loop, and always resets us to the 1 node.
			patrolDirection = 1;
			goalPatrol = currentPatrol + patrolDirection;
		}	
		else if (currentPatrol == patrolPoints.Length-1)
		{
			//Same purpose as the 0 checks, this one makes sure it doesn't loop unless we tell it too,
			//in this case we go walking in the other direction, 1 node back at a time.
			
			//The snap operation sends us back to the first node.
			if (data.doesSnap)
			{
				// Reset calls ReachedPatrol again, which sets the goal, timers and patrolCount, so
				// the lines below must not run a second time.
				Reset(patrolPoints[0]);
				return;
			}
			else if (data.doesLoop)
			{
				goalPatrol = 0;
			}
			else
			{
				//Doesn't loop means we walk back the other direction
				patrolDirection = -1;
				goalPatrol = currentPatrol + patrolDirection;
			}
		}
		else
		{
			//Most cases result in walking really
			goalPatrol = currentPatrol + patrolDirection;
		}
		// goalPatrol must be a valid index here; every branch above keeps it within the array.
		localDirection = patrolPoints[goalPatrol].position - patrolPoints[currentPatrol].position;
		pause.Countdown(data.pause);
		
		if (data.patrolSpeed != 0) //Speed gives a travel time based on the distance between the two points.
		{
			// Points 6 apart at speed 3 give a 2-second leg.
			timer.Countdown((patrolPoints[currentPatrol].position - patrolPoints[goalPatrol].position).magnitude / data.patrolSpeed);
		}
		else //Otherwise time remains the same no matter where the points are.
		{
			timer.Countdown(data.patrolTime);
		}
		
		//For enemies that need to work in waves, this offsets the timer so the patrol stays in sync with the others.
		float count = 0;
		if (data.needSync && SharedInfo.centralUpdate != null)
		{	
			if (data.patrolTime > 0)
				count = SharedInfo.centralUpdate.StartPatrolCheck(data.patrolOffset, data.patrolTime, patrolCount);
		}
		if (count > 0 && count < 1)
			timer.current = timer.start * (1 - count);
		else
		{
			while (count > 1)
			{
				count--;
				patrolCount++;
			}
			while (count < 0)
			{
				count++;
				patrolCount--;
			}
			timer.current = timer.start * (1 - count);
		}
		
		// Number of legs reached, fed back into StartPatrolCheck to keep the wave in step.
		patrolCount++;
	}
	
	//Pauses the patrol for the given time.
	public void Pause(float pauseTime)
	{
		pause.Countdown(pauseTime);
	}
	
	public Vector3 GetVelocity()
	{
		return patrolPoints[goalPatrol].position - patrolPoints[currentPatrol].position;
	}
	
	//We are awake unless manually turned off or our off switch is off.
	public override void WakeUp()
	{
		//ManualOff will fail us still.
		isAwake = manualOff == false && (offSwitch == null || offSwitch.OFF == false);
	}
	
	public override void CentralUpdate( float dt )
	{
		if (GateOffSwitch == true && offSwitch == null)
		{
			// The gate switch is looked up lazily, since our height may not be final at Start.
			offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(myTransform.position.y);
		}
		
		//Failure States (Cannot walk because of turn off, or because I haven't been awake before.
		if (manualOff == true || (offSwitch != null && offSwitch.OFF == true) || myTransform == null)
		{
			isAwake = false;
			return;
		}
		
		//If we have no Patrol, then go to the 0th node and stay there always.
		if (data.doesPatrol == false)
		{
			// Non-patrolling users are pinned to point 0.
			goalPatrol = 0;
		}
		
		//Pause first
		if (pause.isRunning == true)
		{
			// A running pause holds the travel timer, so legs resume where they stopped.
			pause.RunEnd( dt );
			return;
		}
		
		if (timer.isRunning == true && patrolPoints != null)
		{	
			if (patrolPoints.Length > 1)
			{
				if (timer.RunEnd(dt) == true)
				{
					ReachedPatrol();
				}
				progress = 1 - timer.GetPercent();
				
				//Super Sine Curve
				progress *= 2;
				if (progress < 1)
				{
					progress = progress * progress * 0.5f;
				}
				else
				{
					progress --;
					progress = (-0.5f) * (progress * (progress-2) - 1);
				}
				
				Vector3 initial = patrolPoints[currentPatrol].position;
				Vector3 dest = patrolPoints[goalPatrol].position;
				//Skip the move if any value is not a number.
				if (float.IsNaN(progress) ||
					float.IsNaN(initial.y) ||
					float.IsNaN(dest.y) ||
					float.IsNaN(initial.x) ||
					float.IsNaN(dest.x) ||
					float.IsNaN(initial.z) ||
					float.IsNaN(dest.z))
				{
					// Leaves the position untouched rather than writing NaN into the transform.
					return;
				}
				//Executed
				myTransform.position = initial * (1-progress) + dest * (progress);
			}
		}
		
	}
}
