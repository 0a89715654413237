/*
 * Marks projectile targets inside an aimed trigger and strikes them all at once. Scan rotates the
 * volume toward the input and starts a 0.2 s aim window that CentralUpdate counts down; while
 * aiming, trigger enter and stay events store PROJECTILE attackables in a ring of ten slots and
 * highlight them, and exit removes them. AttackAll sends one reused sword AttackPack to each
 * stored target with a distance-based delay and clears the ring. SlingShot reads AimVector to draw
 * the bow.
 */
using UnityEngine;

public class NinjaSlash : CUMonoBehaviour
{
	public GUIText debug;
	private Transform myTransform;
	public bool isAttack;
	public float terminalVelocity;
	public CharacterAnimation display;
	public GameObject[] pointer;
	private float currentAngle;
	public Collider[] targets;
	private Transform[] targetTransforms;
	private float[] attackDelays;
	private int targetMax;
	private int targetsCount;
	private int targetCursor;
	private Vector2 positiveX;
	private Vector3 _aimVector;
	public bool isAiming;
	private Timer aimTime;
	
	/// <summary>
	/// Ten slots; one AttackPack with damage 2 is reused, its per-target fields overwritten for
	/// each strike.
	/// </summary>
	void Start()
	{
		myTransform = transform;
		targetMax = 10;
		targets = new Collider[targetMax];
		targetTransforms = new Transform[targetMax];
		useGUILayout = false;
		updateType = UpdateType.LATE;
		package = new AttackPack();
		package.damage = 2;
		package.attackType = AttackPack.AttackType.SWORD;
	}
	
	public void Scan(Vector2 aimIn) 
	{
		isAiming = true;
		// The aim lapses 0.2 s after the last Scan unless refreshed.
		aimTime.Countdown(0.2f);
		
		// Vector2.Angle is 0..180, so negative y is mirrored to give 0..360 counter-clockwise,
		// e.g. (0,-1) gives 90 then 270; the rotation is applied as a change from currentAngle.
		float angle = Vector2.Angle(Vector2.right, aimIn.normalized);
		if(aimIn.y < 0) 
		{
			angle = 360 - angle;
		}
		
		myTransform.Rotate(0, 0, angle - currentAngle);
		currentAngle = angle;
		_aimVector = aimIn;
	}
	
	public override void CentralUpdate(float dt)
	{
		foreach(GameObject point in pointer) 
		{
			// Pointers are shown only while aiming.
			point.active = isAiming;
		}
		
		if(aimTime.isRunning && aimTime.RunEnd(dt)) 
		{
			isAiming = false;
		}
	}
	
	public Vector3 AimVector() 
	{
		if(isAiming) 
		{
			return _aimVector;
		}
		// Idle value has magnitude 0.001, under SlingShot's 0.1, so the sling releases.
		return new Vector3(0, 0.001f, 0);
	}
	
	public int AttackCount() 
	{
		return targetsCount;
	}
	
	public void CancelAttack() 
	{
		isAiming = false;
	}
	
	private AttackPack package;
	
	public void AttackAll() 
	{
		isAiming = false;
        package.attackDir = _aimVector.normalized * 3.0f;
		// Delay is max(distance - 0.2*tv, 0.1) / (2.95*tv); e.g. terminalVelocity 10 at distance 8
		// gives 6 / 29.5 ≈ 0.2 s.
		for(int i = 0; i<targetMax; i++) 
		{
			if(targets[i] != null) 
			{
				package.attackDelay = Mathf.Max((targetTransforms[i].position - myTransform.position).magnitude - terminalVelocity * 0.2f, 0.1f) / (terminalVelocity * 2.95f);
				package.attackerPosition = targetTransforms[i].position;
				Attackable attackable = SharedInfo.attackBroker.matchAttackable(targets[i], myTransform.position);
				attackable.SetPosition();
				attackable.Attack(package);
				attackable.attacker = SharedInfo.mainPlayerController;
				targets[i] = null;
				targetTransforms[i] = null;
				// Every strike is also reported to the main player's controller.
				SharedInfo.mainPlayerController.MyAttack(package);
			}
			
		}
		// Cursor and count restart once every slot is cleared.
		targetCursor = 0;
		targetsCount = 0;
	}
	
	private void OnTriggerEnter(Collider other) 
	{
		// Marking only while aiming and, when stick control exists, during its charge attack.
		if (isAiming && (SharedInfo.stickControl == null || SharedInfo.stickControl.chargeAttack)) 
		{
			if (other.CompareTag("Attackable")) 
			{
				AddAttackable(SharedInfo.attackBroker.matchAttackable(other, myTransform.position), other);
			}
		}
	}
	
	private void OnTriggerStay(Collider other) 
	{
		if (isAiming && (SharedInfo.stickControl == null || SharedInfo.stickControl.chargeAttack)) 
		{
			if (other.CompareTag("Attackable")) 
			{
				Attackable otherTest = SharedInfo.attackBroker.matchAttackable(other, myTransform.position);
				// A highlighted attackable is already marked, so staying inside does not add it
				// again.
				if(otherTest != null && !otherTest.highlighted) 
				{
					AddAttackable(SharedInfo.attackBroker.matchAttackable(other, myTransform.position), other);
				}
			}
		}
	}
	
	private void AddAttackable(Attackable test, Collider other) 
	{
		// Only PROJECTILE attackables, such as FallingBreakable, are marked.
		if (test != null && test.type == AttackPack.AttackType.PROJECTILE) 
		{
			test.HighlightMesh();
			// Steps past slots still holding a marked target. The cursor wraps at targetMax, so
			// with every slot held an eleventh mark overwrites one while targetsCount still
			// increases.
			for(int i = 0; i < targetMax && targets[targetCursor] != null; i++) 
			{
				targetCursor = (targetCursor + 1)%targetMax;
			}
			targets[targetCursor] = other;
			targetTransforms[targetCursor] = other.transform;
			targetsCount++;
			targetCursor = (targetCursor + 1)%targetMax;
		}
	}
	
	private void OnTriggerExit(Collider other) 
	{
		if (other.CompareTag("Attackable")) 
		{
			Attackable test = SharedInfo.attackBroker.matchAttackable(other, myTransform.position);
			if (test != null && test.type == AttackPack.AttackType.PROJECTILE) 
			{
				// Every slot holding this collider is cleared and counted down, then its highlight
				// removed.
				for(int i = 0; i < targetMax; i++) 
				{
					if (targets[i] != null && targets[i].Equals(other)) 
					{
						targetsCount--;
						targets[i] = null;
						targetTransforms[i] = null;
					}
				}
				test.UnHighlightMesh();
			}
		}
	}
}
