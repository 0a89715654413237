/*
 * Rotates two gate leaves over closeTime and drives grip locks, magnets, portal effects and
 * checkpoint saving from myState, advanced in CentralUpdate. OpenGate and CloseGate change state
 * through GateSwitch, which animates, or PortalSwitch, which is instant. CloseGate(true) marks
 * completion, which is handled when LOCKED ends, or at once for portals. An OffSwitch suspends
 * updates and magnets.
 */
using UnityEngine;

/// <summary>
/// Gate cycle: OPENING, OPEN, then CLOSING (on a grip or the player passing), LOCKED, CLOSED.
/// A gate without grips has nothing to lock and goes from CLOSING to CLOSED. Portals jump
/// straight between OPEN and CLOSED.
/// </summary>
public class Gate : CUMonoBehaviour, RemoteTriggerReciever 
{
	public enum GateState
	{
		CLOSED,
		CLOSING,
		OPEN,
		OPENING,
		LOCKED
	}

	public Vector3 myPosition;
	public GateState myState;
	public bool hasGrips;
	public bool stayOpen;
	public bool remoteOnly;
	
	/// <summary>
	/// Times both the opening and closing animations.
	/// </summary>
	private Timer gateClose;
	/// <summary>
	/// Delay before locks are released or an unlock block is spawned.
	/// </summary>
	private Timer gateCloseBuffer;
	private float closeTime = 0.5f;
	private float gateCloseBufferTime = 0.15f;
	
	public Transform leftGate;
	public Transform rightGate;
	public float openAngle = 80f;
	public bool savePoint = true;
	public SpawnPoint spawnPoint;
	public Collider[] magnets;
	
	private Gripable leftGrip;
	private Gripable rightGrip;
	
	/// <summary>
	/// Angle already applied, so each frame rotates only the difference.
	/// </summary>
	private float currentRotation;
	
	public bool isPortal;
	public ParticleEmitter portalParticle;
	public Collider portalCollider;
	
	private bool unlockBlockOn;
	public RomperEvent unlockBlock;
	private bool triggerUnblock;
	public bool reportCardOn;
	public RomperEvent reportCard;
	public MeshSwap[] meshSwaps;
	public OffSwitch offswitch;
	/// <summary>
	/// Last seen OffSwitch value, so each off/on change is handled once.
	/// </summary>
	private bool myOffState;
	public bool endTimeTrail;
	private bool gateComplete;
	public int tutorialIndex;
	
	public void SwapMesh(int idx)
	{
		for (int i = 0; i < meshSwaps.Length; i++)
		{
			meshSwaps[i].SetActive(i == idx);
		}
	}

	void Start () 
	{
		myPosition = transform.position;
		leftGrip = (leftGate.gameObject.GetComponent("Gripable") as Gripable);
		rightGrip = (rightGate.gameObject.GetComponent("Gripable") as Gripable);
		// Only the left leaf is checked; the right is assumed to match.
		hasGrips = leftGrip != null;
		if (isOpen() && hasGrips)
		{
			leftGrip.isLocked = true;
			rightGrip.isLocked = true;
		}
		// Leaves the timer stopped so no animation runs until GateSwitch resets it.
		gateClose.Countdown(closeTime);
		gateClose.End();
		gateCloseBuffer.Countdown(gateCloseBufferTime);
		ResetGate();
		foreach(var magnet in magnets) 
		{
			// A null magnet drops the whole array for later use, though this loop keeps going over
			// the array it started with.
			if (magnet == null) {
				Debug.Log("gateMissingMag");
				magnets = null;
			} else
				magnet.enabled = isOpen();
		}
		PortalGateCheck();
		myOffState = offswitch.OFF;
	}
	
	public override void WakeUp()
	{
		isAwake = !offswitch.OFF;
	}
	
	public override void CentralUpdate(float dt)
	{
		if (offswitch.OFF && !myOffState) 
		{
			if (magnets != null && magnets.Length > 0 && magnets[0].enabled)
			{
				foreach(var magnet in magnets) 
				{
					magnet.enabled = false;
				}
			}
			myOffState = offswitch.OFF;
			return;
		}
		else if (myOffState && !offswitch.OFF)
		{
			// Coming back on, magnets follow the open state; portals never enable them.
			if (magnets != null && magnets.Length > 0 && magnets[0].enabled != isOpen())
			{
				foreach(var magnet in magnets) 
				{
					magnet.enabled = isOpen() && !isPortal;
				}
			}
			myOffState = offswitch.OFF;
		}
		if (offswitch.OFF)
		{
			return;
		}
		// Grip buffer 4 is set when the player is above the gate or it is open, and cleared when
		// it is closed and the player is over 4 units below.
		if (hasGrips && leftGrip.gripBuffer == 0)
		{
			if ((SharedInfo.mainPlayer.y > myPosition.y || isOpen()))
			{
				leftGrip.gripBuffer = 4;
				rightGrip.gripBuffer = 4;
			}
		}
		else if (!isOpen() && hasGrips && leftGrip.gripBuffer != 0 && SharedInfo.mainPlayer.y < myPosition.y - 4)
		{
			leftGrip.gripBuffer = 0;
			rightGrip.gripBuffer = 0;
		}
		if (myState == GateState.OPEN)
		{
			if (isGrip())
			{
				CloseGate(true);
			}
		}
		else if (myState == GateState.OPENING)
		{
			if (hasGrips && !leftGrip.isDynamic)
			{
				leftGrip.isDynamic = true;
				rightGrip.isDynamic = true;
			}
			if (gateClose.RunEnd(dt))
			{
				myState = GateState.OPEN;
				if (hasGrips)
				{
					leftGrip.isLocked = true;
					rightGrip.isLocked = true;
				}
			}
			// Example: openAngle 80 and GetPercent 0.5 give a target of 40; with 30 already
			// applied, the leaves turn 10.
			float target = openAngle * (1 - gateClose.GetPercent());
			target -= currentRotation;
			currentRotation = openAngle * (1 - gateClose.GetPercent());
			leftGate.Rotate(0, 0, target, Space.Self);
			rightGate.Rotate(0, 0, target, Space.Self);
		}
		else if (myState == GateState.CLOSED) 
		{
			// The grips unlock once the spawned unlock block is no longer awake.
			if (!triggerUnblock && unlockBlockOn && unlockBlock != null && !unlockBlock.isAwake)
		    {
				unlockBlockOn = false;
				leftGrip.isLocked = false;
				rightGrip.isLocked = false;
			}
			// A grip held through the buffer on a closed gate spawns the unlock block, except in
			// time trials.
			if (triggerUnblock && !unlockBlockOn && isGrip() && gateCloseBuffer.isRunning && gateCloseBuffer.RunEnd(dt))
			{
				triggerUnblock = false;
				if (StatisticTracker.levelType != StatisticTracker.LevelType.TIMETRAIL)
				{
					Tutorial.index = tutorialIndex;
					unlockBlockOn = true;
					unlockBlock.SpawnInSpace(myPosition);
				}
				gateCloseBuffer.Countdown(gateCloseBufferTime);
			}
			if (hasGrips && leftGrip.isDynamic)
			{
				leftGrip.isDynamic = false;
				rightGrip.isDynamic = false;
				leftGrip.doubleSided = true;
				rightGrip.doubleSided = true;
			}
		}
		else if (myState == GateState.CLOSING)
		{
			if (gateClose.RunEnd(dt))
			{
				// Gates with grips wait in LOCKED for the buffer; gates without grips close
				// directly.
				myState = hasGrips ? GateState.LOCKED : GateState.CLOSED;
			}
			float target = openAngle * gateClose.GetPercent();
			target -= currentRotation;
			currentRotation = openAngle * gateClose.GetPercent();
			leftGate.Rotate(0, 0, target, Space.Self);
			rightGate.Rotate(0, 0, target, Space.Self);
		}
		else if (myState == GateState.LOCKED) 
		{
			// When the buffer expires, any pending completion runs. Grips then unlock, unless this
			// is a time-trial end. If an unlock block exists, grips stay locked and a 0.6 s buffer
			// arms its spawn.
			if (hasGrips && gateCloseBuffer.isRunning && gateCloseBuffer.RunEnd(dt))
			{
				if (gateComplete)
				{
					gateComplete = false;
					if (reportCardOn)
					{
						reportCard.SpawnInSpace(myPosition);
					}
					GateComplete();
					SharedInfo.audioMarket.PlayEffect(myPosition, AudioEffect.AudioEffectType.GATE);
				}
				gateCloseBuffer.Countdown(gateCloseBufferTime);
				if (!endTimeTrail || StatisticTracker.levelType != StatisticTracker.LevelType.TIMETRAIL)
				{
					leftGrip.isLocked = false;
					rightGrip.isLocked = false;
					if (unlockBlock != null && StatisticTracker.levelType != StatisticTracker.LevelType.TIMETRAIL)
					{
						triggerUnblock = true;
						leftGrip.isLocked = true;
						rightGrip.isLocked = true;
						gateCloseBuffer.Countdown(gateCloseBufferTime*4);
					}
				}
				myState = GateState.CLOSED;
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless the gate is open. A portal closes instantly only when completion is
	/// checked, and its completion then runs at once.
	/// </summary>
	public void CloseGate(bool checkComplete)
	{
		if (isOpen())
		{
			gateCloseBuffer.Reset();
			if (!isPortal || !checkComplete)
			{
				GateSwitch();
			}
			else
			{
				PortalSwitch();
			}
			if (checkComplete)
			{
				gateComplete = true;
				if (isPortal)
				{
					gateComplete = false;
					if (reportCardOn)
					{
						reportCard.SpawnInSpace(myPosition);
					}
					GateComplete();
					SharedInfo.audioMarket.PlayEffect(myPosition, AudioEffect.AudioEffectType.GATE);
				}
			}
		}
	}
	
	public void OpenGate()
	{
		if (!isOpen())
		{
			if (!isPortal)
			{
				GateSwitch();
			}
			else
			{
				PortalSwitch();
			}
		}
	}
	
	/// <summary>
	/// remoteOnly gates rest closed; all others rest open.
	/// </summary>
	public void ResetGate()
	{
		if (!isOpen() && !remoteOnly)
		{
			OpenGate();
		}
		else if (isOpen() && remoteOnly)
		{
			CloseGate(false);
		}
		PortalGateCheck();
	}
	
	private void PortalGateCheck()
	{
		if (isPortal)
		{
			portalParticle.emit = isOpen();
			portalCollider.enabled = isOpen();
		}
	}
	
	public bool isOpen()
	{
		// A gate that is still opening already counts as open.
		return myState == GateState.OPEN || myState == GateState.OPENING;
	}
	
	public bool isGrip()
	{
		return hasGrips && (leftGrip.isGrip || rightGrip.isGrip);
	}
	
	/// <summary>
	/// From CLOSING, OPENING or LOCKED the state stays unchanged, but the grip locks are still
	/// rewritten.
	/// </summary>
	private void PortalSwitch()
	{
		if (myState == GateState.OPEN)
		{
			myState = GateState.CLOSED;
		}
		else if (myState == GateState.CLOSED)
		{
			myState = GateState.OPEN;
		}
		if (hasGrips)
		{
			leftGrip.isLocked = false;
			rightGrip.isLocked = false;
			if (unlockBlock != null)
			{
				triggerUnblock = true;
				leftGrip.isLocked = true;
				rightGrip.isLocked = true;
			}
		}
		PortalGateCheck();
	}
	
	private void GateSwitch()
	{
		// OPENING goes straight to CLOSING. From CLOSING or LOCKED the state is kept, but the
		// timer still resets.
		if (isOpen())
		{
			myState = GateState.CLOSING;
		}
		else if (myState == GateState.CLOSED)
		{
			myState = GateState.OPENING;
		}
		gateClose.Reset();
		if (magnets != null)
		{
			foreach(var magnet in magnets) 
			{
				if (magnet != null)
				{
					magnet.enabled = isOpen();
				}
			}
		}
	}
	
	/// <summary>
	/// Saves the spawn point and records the gate. A time-trial end gate ends the run and stays
	/// locked. endTimeTrail goes ahead even when spawnPoint is null, without the save and record.
	/// </summary>
	private void GateComplete()
	{
		if (endTimeTrail || savePoint && spawnPoint != null)
		{
			if (spawnPoint != null)
			{
				SharedInfo.mainPlayerController.spawnPoint = spawnPoint;
				spawnPoint.Respawn();
				StatisticTracker.GateComplete(spawnPoint.gateIdx-1);
			}
			if (StatisticTracker.levelType == StatisticTracker.LevelType.TIMETRAIL && endTimeTrail)
			{
				Debug.Log("EndTimeTrail");
				StatisticTracker.SetGate(this);
				if (!isPortal)
				{
					StatisticTracker.EndTimeTrial(myPosition);
				}
				else
				{
					// Portal end gates report a position one unit lower.
					StatisticTracker.EndTimeTrial(myPosition + new Vector3(0, -1, 0));
				}
				leftGrip.isLocked = true;
				rightGrip.isLocked = true;
				myState = GateState.CLOSED;
				return;
			}
		}
		myState = GateState.CLOSED;
	}
	
	void OnTriggerEnter(Collider other)
	{
		// stayOpen gates ignore the player. Save gates that are not portals air-brake the player
		// before closing.
		if (isOpen() && !stayOpen && other.CompareTag("Player"))
		{
			if (!isPortal && savePoint)
			{
				SharedInfo.mainPlayerController.AirBrake();
			}
			if (isOpen())
			{
				CloseGate(true);
			}
		}
	}

	/// <summary>
	/// A remote trigger can only open the gate, never close it.
	/// </summary>
	public void RemoteTrigger(Collider other, int id)
	{
		if (other.CompareTag("Player"))
		{
			Debug.Log("RemoteTrigger " + other.name);
			if (!isOpen())
			{
				OpenGate();
			}
		}
	}
}
