/*
 * Runs a turret that aims at a target and fires a ball on a timed cycle. Each CentralUpdate
 * refreshes the target, consumes hits, moves any ball in flight, turns the aim transforms through
 * two RotationCursors and, when pauseTimer runs out, steps the mode PAUSE to TELL to SHOOT and
 * back. HIT is a stun that restarts the pause cycle. GetPrimitive and CopyData move targets
 * between CannonPrimitive and scene transforms.
 */
using UnityEngine;

[System.Serializable]
public class CannonPrimitive:LevelPrimitiveAbstract{
	public Vector3 startTarget;
	public Vector3[] switchTargets;
	public float ballSpeed;
	public float[] pauseTimes;
	public bool dynamicTarget;
	public float dynamicPause;
}

[System.Serializable]
public class RotationCursor{
	public Vector3 targetPos;
	public bool flipAngle;
	public float angle;
	public float currentAngle;
	public float delta;
	public Vector3 rotateAxis = Vector3.forward;
	public Vector3 rotateRef = Vector3.right;
	public Vector3 ignoreAxis;
	
	public void AxisReference(Vector3 Axis, Vector3 Reference){
		rotateAxis = Axis;
		rotateRef = Reference;
	}

	public void IgnoreAxis(Vector3 ignoreIn){
		ignoreAxis = ignoreIn;
	}

	/// <summary>
	/// Maps the mask and rotation axis into world space by the transform and rotateRef into its
	/// local space; absolute values keep the mask a non-negative per-axis scale.
	/// </summary>
	public void TransformDirection(Transform transIn){
		ignoreAxis = transIn.TransformDirection(ignoreAxis);
		ignoreAxis.x = Mathf.Abs(ignoreAxis.x);
		ignoreAxis.y = Mathf.Abs(ignoreAxis.y);
		ignoreAxis.z = Mathf.Abs(ignoreAxis.z);
		rotateRef = transIn.worldToLocalMatrix.MultiplyVector(rotateRef);
		rotateAxis = transIn.TransformDirection(rotateAxis);
	}
	
	public void CalculateAngle(Vector3 target, Transform myTransform){
		targetPos = target;
		// Masks out ignored components, e.g. ignoreAxis (1,0,1) turns (0.6,0.8,0) into (0.6,0,0).
		targetPos = new Vector3(targetPos.x*ignoreAxis.x,targetPos.y*ignoreAxis.y,targetPos.z*ignoreAxis.z);
		// Vector3.Angle only gives 0 to 180, so a negative y mirrors the result into the other
		// half: 30 becomes 330.
		angle = Vector3.Angle(rotateRef,targetPos);
		if(targetPos.y < 0){
			angle = 360-angle;
		}
		if(targetPos.x < 0 && ignoreAxis.y==0){
			angle = 360-angle;
		}
		if(flipAngle){
			angle *= -1;
		}
		// Callers rotate by delta and then set currentAngle to angle, so a delta that is not
		// applied carries over into the next call.
		delta = (angle - currentAngle);
	}
}

public class Cannon : LevelDataBehavior {
	
	private enum CannonMode{SHOOT,AIM,PAUSE,TELL,HIT};

	public CannonPrimitive data;
	public Transform startTarget;
	public Vector3 startTargetPos;
	public Transform[] switchTargets;
	private Vector3 targetPos;         //final resting place, we need to aim!
	public RotationCursor horizontal;  //rotation for horizontal aiming
	public RotationCursor vertical;    //rotation for vertical aiming

	private bool needsRotate;          //check if we need to rotate horizontal
	public Timer pauseTimer;
	private int pauseCursor;
	private CannonMode mode;
	private bool tellSound;

	public OffSwitch offSwitch;
	public PassiveAggressor projectileAggressor;
	public DangerousObstacle projectileDanger;
	public Attackable attackable;

	Transform myTransform;
	MotionPoint projectile;
	public ParticleEmitter projectileTrail;
	private TrailRenderer projectileTrailRenderer;

	public float waitForBall = 0.02f;
	public float tellTime = 1.1f;
	public float downTime = 2.0f;
	private bool didShoot;
	public Animation display;

	public Transform cannonBall;		//transform of the cannonBall
	public Transform aimVertical;		//transform for rotation
	public Transform aimHorizontal;		//transform for rotation
	public Transform aimBase;
	public Transform cannonSpawn;		//show off target position
	public Effect.EffectType effectType = Effect.EffectType.CANNON;

	public PatrolScript patrol;
	public bool targetPlayer;
	public bool dynamicTarget;

	/// <summary>
	/// Copies scene transforms into data before returning it: the start target as a world position,
	/// and switch targets as local ones.
	/// </summary>
	public override LevelPrimitive GetPrimitive () {
		data.startTarget = startTarget.position;
		data.switchTargets = new Vector3[switchTargets.Length];
		for(int i=0; i<switchTargets.Length; i++){
			data.switchTargets[i] = switchTargets[i].localPosition;
		}
		return(data);
	}
	/// <summary>
	/// The array is freshly allocated, so each switch target becomes a new empty object under this
	/// object's parent, and startTarget is a new unparented object.
	/// </summary>
	public override void CopyData(LevelPrimitive dataIn){
		data = dataIn as CannonPrimitive;
		switchTargets = new Transform[data.switchTargets.Length];
		for(int i=0; i<data.switchTargets.Length; i++){
			if(switchTargets[i]==null){
				switchTargets[i] = new GameObject().transform;
				switchTargets[i].transform.parent = transform.parent;
			}
			switchTargets[i].localPosition = data.switchTargets[i];
		}
		startTarget = new GameObject("startTarget").transform;
		startTarget.position = data.startTarget;
	}
	
	void Start () {
		myTransform = transform;



		if(offSwitch !=null){
			offSwitch.layerDefault = LayerMask.LayerToName(gameObject.layer);
			offSwitch.TurnOff();
		}
		// The first pause uses pauseTimes[0] and the cursor moves on, e.g. to 1 with two entries,
		// or wrapping to 0 with one.
		pauseTimer.Countdown(data.pauseTimes[0]);

		pauseCursor = (pauseCursor + 1) % data.pauseTimes.Length;
		if(display != null) {
			display.Play ("IdleLoop");
		}
		mode = CannonMode.PAUSE;
		needsRotate = true;

		if(targetPlayer){
			startTargetPos = SharedInfo.mainPlayer;
		}
		else{
			startTargetPos = startTarget.position;
		}
		targetPos = (startTargetPos-cannonSpawn.position).normalized;
		projectileAggressor.attackPack.attackDir = targetPos*data.ballSpeed;
		projectileDanger.attackPack.attackDir = targetPos*data.ballSpeed;

		if(projectileTrail != null){
			projectileTrailRenderer = projectileTrail.GetComponent("TrailRenderer") as TrailRenderer;
		}
	}

	public void Hit(){
		mode = CannonMode.HIT;
		StatisticTracker.HitCannon();
		if(display != null){
			display.Play("Hit");
		}
		pauseTimer.Countdown(downTime);
		Vector3 pos = cannonSpawn.position;
		SharedInfo.effectsMarket.SpawnAtPosition(pos, Effect.EffectType.SPARKS);
		SharedInfo.effectsMarket.SpawnAtPosition(pos, Effect.EffectType.SMOKE_SMALL);
		attackable.blockAttack = true;
	}

	public override void CentralUpdate(float dt){
		if(offSwitch == null){
			offSwitch = SharedInfo.verticalGating.GetGateOffSwitch(myTransform.position.y);
		}
		if(projectileTrail != null){
			projectileTrail.emit = didShoot;
		}
		// When off or asleep, a flying ball is parked at local (-10,0,0) and all timers and aiming
		// are skipped.
		if((offSwitch!=null && offSwitch.OFF) || !isAwake){
			if(didShoot){
				cannonBall.localPosition = new Vector3(-10,0,0);
				didShoot = false;
			}
			return;
		}
		

		// The component's dynamicTarget only makes the target follow startTarget; re-aiming
		// depends on data.dynamicTarget below.
		if(targetPlayer){
			startTargetPos = SharedInfo.mainPlayer;
		}
		else if(dynamicTarget){
			startTargetPos = startTarget.position;
		}
		if(attackable != null && attackable.gotAttack){
			attackable.gotAttack = false;
			// && binds tighter than ||, so STOMP stuns at any damage and AREA only above 1.
			if(attackable.attackPack.damage > 1 && attackable.attackPack.attackType == AttackPack.AttackType.AREA
					|| attackable.attackPack.attackType == AttackPack.AttackType.STOMP){
				Hit ();
			}
		}

		if(didShoot){
			projectile.MovePoint(dt, true);
			cannonBall.position = projectile.position;
			// Flight ends beyond 75 local units, below local z -20, or with world x outside -5 to
			// 15.
			if(cannonBall.localPosition.magnitude > 75 || cannonBall.localPosition.z < -20 || Mathf.Abs(cannonBall.position.x-5) > 10){
				didShoot = false;
			}
		}

		pauseTimer.RunEnd(dt);
		if(patrol != null){
			patrol.manualOff = mode != CannonMode.PAUSE;
		}

		Vector3 pos = cannonSpawn.position;

		// Without data.dynamicTarget this runs once, since needsRotate is cleared after the first
		// aim.
		if(data.dynamicTarget || needsRotate){
			targetPos = (startTargetPos-pos).normalized;
			vertical.CalculateAngle(targetPos, aimBase);
			horizontal.CalculateAngle(targetPos, aimBase);

			if(data.dynamicTarget || needsRotate){
				if(vertical.delta != 0 && mode != CannonMode.HIT){
					// Vertical aim only turns for angles up to 80 or from 320, e.g. 350 turns but
					// 200 is skipped, and never while stunned; degrees are converted to radians
					// for these calls.
					if(!(vertical.angle < 320 && vertical.angle > 80)){
						aimVertical.RotateAround (vertical.rotateAxis, vertical.delta/180f*Mathf.PI);
						vertical.currentAngle = vertical.angle;
					}
				}
				if(horizontal.delta != 0 && aimHorizontal != null){
					aimHorizontal.RotateAroundLocal (horizontal.rotateAxis, horizontal.delta/180f*Mathf.PI);
					horizontal.currentAngle = horizontal.angle;
				}
				needsRotate = false;
			}
		}

		if(!pauseTimer.isRunning){
			// A patrolling cannon only starts its tell while the patrol is paused.
			if(mode == CannonMode.PAUSE && (patrol == null || patrol.pause.isRunning)){
				mode = CannonMode.TELL;
				if(display != null && patrol == null){
					display.Play ("Tell");
				}
				if(display != null && !display.isPlaying){
					display.Play ("IdleLoop");
				}
				pauseTimer.Countdown(tellTime);
				tellSound = false;
				if(projectileTrailRenderer != null){
					projectileTrailRenderer.time = 0;
				}
			}
			else if(mode == CannonMode.TELL) {
				cannonBall.position = pos;

				mode = CannonMode.SHOOT;
				if(display != null) {
					display.Stop ();
					display.Play ("Fire");
					if(!data.dynamicTarget) {
						display.PlayQueued("IdleLoop");
					}
				}
				pauseTimer.Countdown(waitForBall);
				
			} else if(mode == CannonMode.SHOOT) {
				mode = CannonMode.PAUSE;
				// The next pause comes from the cursor; the walk animation plays when that pause
				// equals the patrol time.
				pauseTimer.Countdown(data.pauseTimes[pauseCursor]);
				if(display != null && patrol != null  && data.pauseTimes[pauseCursor] == patrol.data.patrolTime){
					display.CrossFade("WalkLoop");
				}
				pauseCursor = (pauseCursor+1)%data.pauseTimes.Length;

				// Launch: the ball moves each update along the aim direction at ballSpeed until
				// one of the flight bounds above stops it.
				didShoot = true;
				projectile.position = pos;
				projectile.velocity = targetPos*data.ballSpeed;
				cannonBall.position = projectile.position;
				if(projectileTrail!=null){
					projectileTrail.ClearParticles();
					if(projectileTrailRenderer!=null){
						projectileTrailRenderer.time = 0.8f;
					}
				}
				Effect eff = SharedInfo.effectsMarket.SpawnAtPosition(pos, effectType);
				SharedInfo.audioMarket.PlayEffect(pos, AudioEffect.AudioEffectType.CANNON);
				if(eff != null){
					eff.SetForceRotation(vertical.targetPos);
					eff.SetEffectRotation(targetPos);
				}
				//rough fix
				if(data.dynamicTarget){
					projectileAggressor.attackPack.attackDir = targetPos*data.ballSpeed;
					projectileDanger.attackPack.attackDir = targetPos*data.ballSpeed;
				}
			} else if (mode == CannonMode.HIT) {
				mode = CannonMode.PAUSE;
				// Recovering restarts the pause sequence from its first entry.
				pauseCursor = 0;
				pauseTimer.Countdown(data.pauseTimes[pauseCursor]);
				pauseCursor = (pauseCursor+1)%data.pauseTimes.Length;
				if(display != null && !data.dynamicTarget) {
					display.CrossFadeQueued("IdleLoop");
				}
				attackable.blockAttack = false;
			}
		} else {
			// The warning voice plays once per tell, in its last 0.2 seconds.
			if(mode == CannonMode.TELL && !tellSound && pauseTimer.current < 0.2f){
				SharedInfo.audioMarket.PlayEffect(pos, AudioEffect.AudioEffectType.CANNON_VOICE);
				tellSound = true;
			}
		}
	}
}
