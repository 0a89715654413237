/*
 * Turns one finger's drag into a 2D launch vector. Each frame CentralUpdate scans the shared touch
 * dictionary, claims the first finger that begins, and passes its moves to setNewDrag, which
 * stores the drag position minus analogCenter. When that finger lifts, the stick marks itself ripe
 * and goes to sleep. The caller then takes the unit vector from Harvest and must call Reset before
 * any more input is read. A short timer restarted by each drag step sets chargeAttack when it
 * ends, and slingshot mode flips the sign of every output.
 */
using UnityEngine;

public class AnalogStick : JumpController
{
	
	/// <summary>
	/// A Moved touch only starts a drag when it is closer than this to analogCenter; once
	/// isDragging is set, the limit no longer applies.
	/// </summary>
	float radius = 200;
	/// <summary>
	/// -1 means no finger is claimed; any other value is the only finger whose moves and release
	/// are used.
	/// </summary>
	int fingerId = -1;
	
	public enum AnalogAxis
	{
		XY_AXIS,
		X_AXIS,
		Y_AXIS
	}
	public AnalogAxis axis;
	public float axisOrigin;
	public Vector2 analogCenter;
	
	Vector2 _slingShotOutput, _analogOutput;
	/// <summary>
	/// Returns the raw, unnormalized drag. In slingshot mode it returns a negated copy, so (30,
	/// -40) reads as (-30, 40).
	/// </summary>
	public override Vector2 analogOutput {
		get {
			if (isSlingShot) {
				_slingShotOutput = _analogOutput;
				_slingShotOutput *= -1;
				return _slingShotOutput;
			}
			return _analogOutput;
		}
	}
	
	Vector2 lastInput;
	public bool touchAnywhere;
	public bool isSlingShot;
	bool isAsleep;
	int touchCount;
	Timer chargeTime;
	float chargeTimeThreshold = 0.1f;

	// Use this for initialization
	void Start ()
	{
		SharedInfo.stickControl = this;
		chargeAttack = true;
	}

	/// <summary>
	/// Normalizes _analogOutput in place, so later reads of analogOutput also have unit length; the
	/// ripe flag and the touch count are cleared on every call.
	/// </summary>
	public override Vector2 Harvest ()
	{
		touchCount = 0;

		isRipe = false;
		_analogOutput.Normalize ();
		
		if (isSlingShot) {
			_slingShotOutput = _analogOutput;
			_slingShotOutput *= -1;
			return _slingShotOutput;
		}
		return _analogOutput;
	}
	
	public void Clear ()
	{
		chargeTime.End ();
		chargeAttack = false;
		touchCount = 0;

		isRipe = false;
	}

	/// <summary>
	/// Clearing isAsleep lets CentralUpdate, which returns early while asleep, read touches again.
	/// </summary>
	public override void Reset ()
	{
		isAsleep = false;
		Clear ();
	}


	public override void PushCenter (Vector2 push)
	{
		// The push is negated so the centre shift stays in step with the sign flip that slingshot
		// mode applies to the output.
		if (isSlingShot) {
			push = -push;
		}
		
		analogCenter += push;
	}



	/// <summary>
	/// On a single-axis stick, the centre's other coordinate is pinned to the drag, offset by
	/// axisOrigin. Example: X_AXIS, axisOrigin 10, drag (50, 80) gives centre.y 70 and output.y 10.
	/// In slingshot mode centre.y is 90 and output.y is -10, which the sign flip turns back to +10.
	/// </summary>
	void setNewDrag (Vector2 newDrag)
	{
		isDragging = true;
		
		// CentralUpdate sets chargeAttack when this countdown reports its end.
		chargeTime.Countdown (chargeTimeThreshold);
		
		if (axis == AnalogAxis.X_AXIS) {
			analogCenter.y = newDrag.y;
			if (isSlingShot) {
				analogCenter.y += axisOrigin;
			} else {
				analogCenter.y -= axisOrigin;
			}
		} else if (axis == AnalogAxis.Y_AXIS) {
			analogCenter.x = newDrag.x;
			if (isSlingShot) {
				analogCenter.x += axisOrigin;
			} else {
				analogCenter.x -= axisOrigin;
			}
		}
		
		_analogOutput = newDrag - analogCenter;
	}

	public override bool CheckRecover ()
	{
		return false;
	}
	
	public override int RecoverSign ()
	{
		return -1;
	}

	public override void CentralUpdate (float dt)
	{
		// With no touches at all the method returns here, so the charge timer only advances while
		// some touch exists.
		if (isAsleep || SharedInfo.interaction.touchDictionary.Count == 0) {
			return;
		}

		if (chargeTime.isRunning) {
			if (chargeTime.RunEnd (dt)) {
				chargeAttack = true;
				SharedInfo.mainPlayerController.ChargeReady ();
			}
		}

		foreach (GenericTouch touch in SharedInfo.interaction.touchDictionary.Values) {
			if (touch.phase == TouchPhase.Began) {
				// While a finger is already claimed, new fingers are only counted and never steer
				// the stick.
				if (fingerId != -1) {
					touchCount ++;
					continue;
				}
				fingerId = touch.fingerId;
				
				touchCount ++;
				
				// In touch-anywhere mode the centre jumps to where the finger lands, unless a drag
				// is already running.
				if (touchAnywhere && !isDragging) {
					analogCenter = touch.position;
				}
			} else if (touch.phase == TouchPhase.Moved) {
				if (fingerId == touch.fingerId) {
					if (isDragging || (touch.position - analogCenter).magnitude < radius) {
						setNewDrag (touch.position);
					}
				}
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// A normal release takes its final vector from the lift point, marks the result
				// ripe and puts the stick to sleep until Reset.
				if (fingerId == touch.fingerId && !ignoreNext) {
					setNewDrag (touch.position);
				
					isRipe = true;
					isAsleep = true;
					isDragging = false;
					fingerId = -1;
				} else if (fingerId == touch.fingerId && ignoreNext) {
					ignoreNext = false;
					isDragging = false;
					fingerId = -1;
				}
			}
		}
	}
}
