/*
 * Chases a point by rewriting the two waypoints of a PatrolScript. Each CentralUpdate checks the
 * gate switch and patrol state, resets the patrol once, turns a block reported by the Attackable
 * into a trip home, and otherwise retargets toward dynamicTarget when the chase conditions hold.
 * ReTarget puts the current waypoint on this object, builds the target waypoint from the aim
 * point, then resets the patrol and ends its pause. RemoteTrigger reverses the last direction on
 * contact.
 */
using UnityEngine;

public class ChasePatrol : CUMonoBehaviour, RemoteTriggerReciever 
{
	public PatrolScript patrol;
	public bool restrictZ = true;
	public float clampSize = 5;
	private Transform myTransform;
	private Vector3 myPosition;
	public Transform dynamicTarget;
	private Vector3 home;
	public Transform current;
	public Transform target;
	public bool restrictX;
	public bool restrictY;
	public Vector3 aimOffset;
	private Vector3 dir;
	public OffSwitch offSwitch;
	private Timer attackRush;
	private bool reset;
	private bool mustFinish;
	private bool blockWait;
	public bool chaseIsOn;
	public Attackable block;

	void Start() 
	{
		myTransform = transform;
	}

	public void SetPatrols(Transform[] patrols) 
	{
		// With fewer than two points the waypoints and home stay unchanged; the first point
		// becomes home.
		if(patrols.Length > 1) 
		{
			current = patrols[0];
			target = patrols[1];
			home = patrols[0].position;
		}
	}
	
	public override void WakeUp()
	{
		isAwake = (offSwitch == null || !offSwitch.OFF) && chaseIsOn && patrol.isAwake && patrol.data.doesPatrol;
	}
	
	public override void CentralUpdate(float dt) 
	{
		myPosition = myTransform.position;
		if (offSwitch == null) 
		{
			// Gate switch is looked up lazily by height, at the current position.
			offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(myPosition.y);
		}
		// A zero home counts as unset, so the first update adopts the current position.
		if (home.magnitude == 0f) 
		{
			home = myPosition;
		}
		
		// && binds tighter than ||, so the switch only counts when one exists.
		if (offSwitch != null && offSwitch.OFF || !chaseIsOn || !patrol.isAwake || !patrol.data.doesPatrol) 
		{
			isAwake = false;
			return;
		}
		
		if (!reset) 
		{
			if (dynamicTarget == null) 
			{
				dynamicTarget = SharedInfo.lastGrip;
			}
			patrol.Reset(myTransform);
			reset = true;
		}
		
		// Only the first block of a run starts the trip home; gotBlocked is consumed every update.
		if (block.gotBlocked) 
		{
			if (!mustFinish) 
			{
				blockWait = true;
				mustFinish = true;
				patrol.manualOff = true;
			}
			block.gotBlocked = false;
		}
		
		// Retargets when free and below the chased point while the target waypoint is below this
		// object, when the patrol is manually off, or in the first half of a patrol pause; a
		// pending block sends it home instead of at the chased point.
		if (
			(!mustFinish && !blockWait && myPosition.y < dynamicTarget.position.y && target.position.y < myPosition.y)
			|| patrol.manualOff
			|| (patrol.pause.isRunning && patrol.pause.GetPercent() < 0.5f)
		) 
		{
			if(blockWait) 
			{
				ForceRetarget(home);
			}
			else 
			{
				mustFinish = false;
				ReTarget(dynamicTarget.position);
			}
			blockWait = false;
		}
	}

	/// <summary>
	/// Subtracting aimOffset cancels ReTarget's addition, e.g. offset y 2 and target y 10 gives 8 +
	/// 2 = 10.
	/// </summary>
	public void ForceRetarget(Vector3 target) 
	{
		ReTarget(target - aimOffset);
	}
	
	/// <summary>
	/// Unrestricted axes take newTarget plus aimOffset; x is held to 2..8, and y and z get up to
	/// one more unit along the travel direction, e.g. from y 0 toward y 3 the target becomes y 4.
	/// </summary>
	public void ReTarget(Vector3 newTarget) 
	{
		if (isAwake == false || current == null)
		{
			isAwake = false;
			return;
		}
		current.position = myPosition;
		
		Vector3 targetPos = myPosition;
		if (restrictX == false) 
		{
			targetPos.x = newTarget.x + aimOffset.x;
			targetPos.x = Mathf.Clamp(targetPos.x, 2, 8);
		}
		if (restrictY == false) 
		{
			targetPos.y = newTarget.y + aimOffset.y;
			targetPos.y += (targetPos - myPosition).normalized.y;
		}
		if (restrictZ == false) 
		{
			targetPos.z = newTarget.z + aimOffset.z;
			targetPos.z += (targetPos - myPosition).normalized.z;
		}
		target.position = targetPos;
		
		dir = target.position - current.position;
		
		// Targets farther than clampSize are pulled in to that distance unless they lie 5 or more
		// above, e.g. dir (0,-8,0) with clampSize 5 lands 5 below.
		if (dir.magnitude > clampSize && target.position.y < myPosition.y + 5) 
		{
			target.position = myPosition + dir.normalized * clampSize;
		}

		patrol.Reset(myTransform);
		patrol.pause.End();
	}
	
	/// <summary>
	/// Grip or Enemy contact aims back along the reverse of the last dir.
	/// </summary>
	public void RemoteTrigger(Collider other, int id) 
	{
		if(!isAwake) 
		{
			return;
		}
		if(other.CompareTag("Grip") || other.CompareTag("Enemy")) 
		{
			myPosition = myTransform.position;
			ReTarget(myPosition - dir);
		}
	}

}
