/*
 * Runs a boss fight in which a bat carrying a rider moves through BossState values, all timed by
 * the shared stateWait timer and advanced each frame by CentralUpdate. The fight stays idle until
 * the player enters the trigger, which starts the TNT and bomb spawners, the saw delay and the
 * ENTER state. ChangeState restarts the timer and poses the bat for each new state. Blast or area
 * hits during BACK_FLY set attackSuccess; when HitBoss accepts one, the bat perches and drops
 * bombs, then climbs in ATTACK_CENTER until the rider falls. CheckPlayer resets the arena when the
 * camera drops too far below the zone.
 */
using System;
using UnityEngine;

public class BossFightZone : CUMonoBehaviour
{
	
	public Transform mainCameraTransform;
	public Transform myTransform;

	public PatrolScript patrol;
	public TransformArray[] patrols;
	public Transform perch;

	public Transform batTransform;
	public GameObject batObject;
	public Animation bat;
	public Animation rider;
	
	public GameObject riderRenderer;
	public Transform riderTransform;
	public RandomAnimation riderTaunt;
	public RandomAnimation riderBeating;
	public int randomAnimTmp;
	
	/// <summary>
	/// Rider's local rotation while seated. It is captured in Start and just before the rider is
	/// detached, and restored each time the rider is reseated.
	/// </summary>
	private Quaternion riderSadleQuat;
	public Transform saddleTransform;
	
	public Transform effectSpawn;
	public Attackable riderAttack;

	public AudioBasket audioFX;
	public Gate gate;
	
	private FallingBreakable[] logs;

	public UVUpdate uvUpdate;
	public int uvBeltIdx;
	/// <summary>
	/// Full belt speed. Perching halves it and death sets it to 0.
	/// </summary>
	public int beltSpeedBase = 1;
	public NewConveyerBelt[] belts;
	public ConveyerBelt[] objectBelts;

	public PatrolScript[] saws;
	public GameObject[] magnets;
	public bool hasStarted;
	public bool restart;

	/// <summary>
	/// Values are cast to indices into audioFX, so their order must match the basket's clip order.
	/// </summary>
	public enum BossAudio
	{
		SCREECH,
		HIT,
		DEATH,
		FALL
	}
	
	public BossState state;
	public BossState nextState;
	/// <summary>
	/// A single countdown whose meaning depends on state: back-fly length, perch bomb interval,
	/// entrance delay or climb time.
	/// </summary>
	private Timer stateWait;
	public float backFlyWait = 30f;
	
	/// <summary>
	/// Started at 0.8 s on trigger entry; when it expires, the saws start and the gate closes.
	/// </summary>
	private Timer sawDelay;
	
	public enum BossState 
	{
		BACK_FLY,
		ATTACK_LEFT,
		ATTACK_RIGHT,
		ATTACK_CENTER,
		RIDER_FALL,
		PERCH_CANNON,
		DEAD,
		ENTER
	}
	
	/// <summary>
	/// Bombs dropped in the current perch. It is reset to 0 when the bat leaves the perch or the
	/// arena restarts.
	/// </summary>
	private int bombDrops;
	public int perchBombDrops = 2;
	private float perchBombWait = 2f;
	
    public Transform[] bomb;
	public SpawnPointInterval[] bombSpawn;
	public SpawnPointInterval logSpawn;
	private GameObject[] bombObject;
	private Rigidbody[] bombBody;
	private CUMonoBehaviour[] bombSpawnable;
	
	public Destructable[] destroy;

	private GameObject fadeToBlack;
	private LoadingFader fader;
	public Effect deathEffect;
	private AsyncOperation ops;
	private bool endLevel;

	private bool attackSuccess;
	private Timer attackCooldown;
	
	private Timer autoEnd;
	/// <summary>
	/// Per-frame target position. It moves the bat, or the rider during RIDER_FALL, and is written
	/// once the state branches have adjusted it.
	/// </summary>
	private Vector3 tmpVector;
	
	public CUMonoBehaviour[] tnt;
	private GameObject tntObject;
	public SpawnPointInterval spawn;
	
	public BossFightHealth bossHealth;
	public GameObject noticeObject;
	
	private void Start()
	{
		autoEnd.Countdown(60);
		stateWait.Countdown(backFlyWait);
		// Assumes tnt and bomb each have at least one element; many later checks read only index
		// 0.
		tntObject = tnt[0].gameObject;
		riderTransform.parent = saddleTransform;
		riderTransform.localPosition = Vector3.zero;
		batObject = batTransform.gameObject;
		myTransform = transform;
		// Parallel caches indexed like bomb, so bombBody[i], bombObject[i] and bombSpawnable[i]
		// all refer to bomb[i].
		bombBody = new Rigidbody[bomb.Length];
		bombObject = new GameObject[bomb.Length];
		bombSpawnable = new CUMonoBehaviour[bomb.Length];
		for (int i = 0; i < bomb.Length; i++)
		{
			bombBody[i] = bomb[i].rigidbody;
			bombObject[i] = bomb[i].gameObject;
			bombSpawnable[i] = bomb[i].GetComponent("FallingBreakable") as CUMonoBehaviour;
		}
		// Set without calling ChangeState, so the entrance animation waits until trigger entry
		// calls ChangeState.
		state = BossState.ENTER;
		riderSadleQuat = riderTransform.localRotation;
		noticeObject.SetActiveRecursively(false);
	}

	public override void CentralUpdate(float dt)
	{
		// Before the fight starts, the patrol stays off and all bombs are hidden. bombObject[0]
		// alone decides whether the hide pass is needed.
		if (!hasStarted)
		{
			patrol.manualOff = true;
			if (bombObject[0].active)
			{
				for (int i = 0; i < bomb.Length; i++)
				{
					bombObject[i].SetActiveRecursively(false);
				}
			}
			return;
		}
		// Death holds time scale at 0.3 every frame. Once the rider's local z passes 15, it hides
		// the rider (only once, since riderRenderer is then inactive), bursts debris and effects
		// there, and starts loading level 5.
		if (state == BossState.DEAD)
		{
			SharedInfo.centralUpdate.SetTimeScale(0.3f, name + "state == BossFightZone.BossState.DEAD");
			if (riderRenderer.active)
			{
				if (riderTransform.localPosition.z > 15f)
				{
					riderRenderer.active = false;
					Vector3 riderPosition = riderTransform.position;
					SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.WOOD_LARGE, riderPosition);
					SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.WOOD, riderPosition);
					SharedInfo.debrisMarket.DebrisBurst(DebrisBurst.BurstType.ROBOT, riderPosition);
					deathEffect.SpawnInSpace(riderPosition);
					SharedInfo.audioMarket.PlayEffect(riderPosition, AudioEffect.AudioEffectType.THUD);
					LoadingFader.GetFader().LoadStart(5);
				}
			}
			return;
		}
		// Magnets switch off as soon as either of the first two belts is gripped, so belts needs
		// at least two entries.
		if (magnets[0].active)
		{
			if ((belts[0].grip.isGrip || belts[1].grip.isGrip))
			{
				foreach (var mag in magnets)
				{
					mag.active = false;
				}
			}
		}
		// Hits that land during the 1-second cooldown are still cleared but otherwise ignored.
		attackCooldown.RunEnd(dt);
		if (riderAttack.gotAttack)
		{
			riderAttack.gotAttack = false;
			if (!attackCooldown.isRunning) 
			{
				// Only blast and area attacks count; any other attack type is consumed with no
				// effect.
				if (riderAttack.attackPack.attackType == AttackPack.AttackType.BLAST || riderAttack.attackPack.attackType == AttackPack.AttackType.AREA)
				{
					Vector3 position = riderTransform.position;
					SharedInfo.effectsMarket.SpawnAtPosition(position, Effect.EffectType.SPARKS);
					SharedInfo.effectsMarket.SpawnAtPosition(position, Effect.EffectType.SMOKE);
					attackSuccess = true;
					attackCooldown.Countdown(1f);
					// A qualifying hit during the fall kills the rider at once, running the same
					// death sequence as landing.
					if (state == BossState.RIDER_FALL)
					{
						SharedInfo.debrisMarket.CreateDebris(position, new Vector3(0, 10, 30), new Vector3(100, 100, 100), riderTransform, false);
						state = BossState.DEAD;
						audioFX.PlayAudioIndex((int)BossAudio.DEATH);
						SharedInfo.tintManager.Death();
						noticeObject.SetActiveRecursively(false);
						SharedInfo.centralUpdate.SetTimeScale(0.3f, name + " state == BossFightZone.BossState.RIDER_FALL");
						SetBeltSpeed(0);
						for (int i = 0; i < belts.Length; i++)
						{
							belts[i].grip.isLocked = true;
						}
						return;
					}
					else
					{
						audioFX.PlayAudioIndex((int)BossAudio.HIT);
						if (riderAttack.attackPack.attackType == AttackPack.AttackType.AREA)
						{
							// An area hit picks a flinch animation by which side of the bat the
							// attacker is on, then returns to the centre flap loop.
							if (riderAttack.attackPack.attackerPosition.x < batTransform.position.x)
							{
								bat.Play("Flap_Hit_Right");
							}
							else
							{
								bat.Play("Flap_Hit_Left");
							}
							bat.CrossFadeQueued("Flap_Centre_Loop");
						}
					}
					
				}
			}
		}
		if (!restart && sawDelay.isRunning && sawDelay.RunEnd(dt))
		{
			SawStartDelay();
			gate.CloseGate(false);
		}
		// While the landing animation plays, nothing moves. Afterwards the bat eases toward the
		// first patrol point until the wait expires and BACK_FLY begins. ENTER always returns
		// early, so no later branch runs.
		if (state == BossState.ENTER)
		{
			if (stateWait.isRunning && !bat.IsPlaying("Entrance_Landing")) 
			{
				if (stateWait.RunEnd(dt)) 
				{
					state = BossState.BACK_FLY;
					ChangeState();
				}
				batTransform.position = Vector3.Lerp(batTransform.position, patrol.patrolPoints[0].position, dt/stateWait.start*1.5f);
			}
			return;
		}
		tmpVector = batTransform.position;
		if (stateWait.isRunning) 
		{
			CheckPlayer();
			// Yell and screech play once, when GetPercent first drops below 0.5; the IsPlaying
			// check stops a replay while the yell runs.
			if (state == BossState.PERCH_CANNON && stateWait.GetPercent() < 0.5f && !bat.IsPlaying("Perch_Yell_Loop"))
			{
				bat.Stop();
				bat.CrossFade("Perch_Yell_Loop");
				bat.CrossFadeQueued("Perch_Idle");
				audioFX.PlayAudioIndex((int)BossAudio.SCREECH);
			}
			// Each expiry of the perch countdown drops one bomb.
			if (stateWait.RunEnd(dt) && state == BossState.PERCH_CANNON) 
			{
				bombDrops++;
				// Odd drops pick a random spawner. Even drops aim at the player with (10 - x) / 5:
				// x = 10 gives 0, x = 5 gives 1, x = 0 gives 2. An index outside 0..Length-1
				// matches no spawner, so no bomb drops.
				int randomDrop = (int)(UnityEngine.Random.value*(bombSpawn.Length));
				if (bombDrops % 2 == 0)
				{
					randomDrop = ((int)((10 - SharedInfo.mainPlayer.x) /5f));
				}
				SharedInfo.cameraScrolling.ShakeCamera(1f, 0.5f);
				foreach (Destructable des in destroy)
				{
					des.DestructableTrigger();
				}
				// beltSpeedBase is an int, so divide by 2f to keep halves: a base of 1 gives 0.5.
				SetBeltSpeed(beltSpeedBase/2f);
				for (int i = 0; i < bombSpawn.Length; i++)
				{
					if (i == randomDrop)
					{
						Transform tmp = bombSpawn[i].ForceSpawn();
						if (tmp != null)
						{
							SharedInfo.cameraScrolling.LookAt(1, tmp, false, false);
						}
					}
				}
				// After the last drop the wait is not restarted, so the perch branch below waits
				// for the dangle animation to finish.
				if (bombDrops == perchBombDrops)
				{
					bat.CrossFade("Perch_Dangle_Drop");
					return;
				}
			}
			
		}
		else if (state == BossState.PERCH_CANNON)
		{
			// Once every drop is done and the bat's animation has stopped, the counter resets and
			// the climb begins.
			if (bombDrops == perchBombDrops)
			{
				if (!bat.isPlaying)
				{
					bombDrops = 0;
					state = BossState.ATTACK_CENTER;
					ChangeState();
				}
				return;
			}
			// Closes 2*dt of the remaining gap each frame (about 3.3% at 60 fps), then snaps onto
			// the perch within 0.1 units. Landing at the perch restarts the bomb countdown, which
			// also re-arms it between drops.
			Vector3 perchDif = perch.position - batTransform.position;
			if (perchDif.magnitude > 0.1f)
			{
				tmpVector =  batTransform.position + perchDif * dt * 2;
			}
			else
			{
				// The landing plays only from the centre flap loop, so re-arming between drops
				// does not replay it.
				if (bat.IsPlaying("Flap_Centre_Loop"))
				{
					bat.CrossFade("Perch_Landing");
					bat.CrossFadeQueued("Perch_Idle");
				}
				tmpVector = perch.position;
				stateWait.Countdown(perchBombWait);
				rider.CrossFade(riderBeating.GetNextRandom());
			}
		}
		
		// The patrol drives the bat only during BACK_FLY while the wait is running.
		patrol.manualOff = state != BossState.BACK_FLY || !stateWait.isRunning || state == BossState.ENTER;
		if (state == BossState.BACK_FLY) 
		{
			if (!bat.isPlaying)
			{
				bat.Play("Flap_Centre_Loop");
			}
			if (stateWait.isRunning && !((tnt[0] as Spawnable).IsAlive()))
			{
				spawn.ManualSpawn();
			}
			// The back-fly wait restarts each time it runs out, so back-fly ends only through a
			// successful hit or a reset.
			if (!stateWait.isRunning)
			{
				
    			stateWait.Countdown(backFlyWait);
			}
		}
		if (state == BossState.BACK_FLY && stateWait.isRunning)
		{
			
			if (attackSuccess)
			{
				attackSuccess = false;
				// State switches without ChangeState. stateWait has ended, so the next frame takes
				// the perch-approach branch.
				if (bossHealth.HitBoss())
				{
					stateWait.End();
					state = BossState.PERCH_CANNON;
					(tnt[0] as FallingBreakable).Esplode();
					SharedInfo.effectsMarket.SpawnAtPosition(effectSpawn.position, Effect.EffectType.SPARKS);
					for (int i = 0; i < bomb.Length; i++)
					{
						(bombSpawnable[i] as FallingBreakable).TurnOff();
					}
				}
			}
		}
		else if (stateWait.isRunning)
		{
			// The rider drops 8 units/s and spins 60°/s about each axis.
			if (state == BossState.RIDER_FALL)
			{
				CheckPlayer();
				tmpVector = riderTransform.position;
				tmpVector.y -= 8 * dt;
				riderTransform.Rotate(new Vector3(dt*60, dt*60, dt*60));
				if (!audioFX.IsPlayingIndex((int)BossAudio.FALL))
				{
					audioFX.PlayAudioIndex((int)BossAudio.FALL);
				}
			}
			else if (state == BossState.ATTACK_CENTER) 
			{
				// ChangeState starts the bat at local y -25, so climbing 10 units/s passes 20
				// after 4.5 s.
				tmpVector.y += 10 * dt;
			}
			if (state != BossState.RIDER_FALL)
			{
				if (batTransform.localPosition.y > 20f)
				{
					// CheckPlayer returns true only on the frame it resets the arena; in that case
					// the bat resumes back-fly instead of dropping the rider.
					if (CheckPlayer())
					{
						state = BossState.BACK_FLY;
					}
					else
					{
						// The bat jumps 10 units up to z = 0. The rider is detached into the
						// zone's hierarchy at that same point before falling.
						tmpVector += new Vector3(0, 10f, 0);
						tmpVector.z = 0;
						batTransform.position = tmpVector;
						riderSadleQuat = riderTransform.localRotation;
						riderTransform.parent = myTransform;
						riderTransform.position = tmpVector;
						state = BossState.RIDER_FALL;
						noticeObject.SetActiveRecursively(true);
						SharedInfo.cameraScrolling.LookAt(2, riderTransform, false, false);
						CheckPlayer();
						rider.Play("Falling_A");
					}
	
					// Both outcomes restore the bat's and rider's rotations and call ChangeState
					// to restart the wait.
					batTransform.rotation = Quaternion.identity;
					riderTransform.localRotation = riderSadleQuat;
					ChangeState();
				}
			}
		}
		
		if (state == BossState.RIDER_FALL)
		{
			riderTransform.position = tmpVector;
			// Landing below the zone origin kills the rider, with the same sequence as a hit
			// during the fall.
			if (riderTransform.localPosition.y < 0f)
			{
				SharedInfo.debrisMarket.CreateDebris(riderTransform.position, new Vector3(0, 10, 30), new Vector3(100, 100, 100), riderTransform, false);
				state = BossState.DEAD;
				audioFX.PlayAudioIndex((int)BossAudio.DEATH);
				SharedInfo.tintManager.Death();
				noticeObject.SetActiveRecursively(false);
				SharedInfo.centralUpdate.SetTimeScale(0.3f, name + " riderTransform.localPosition.y < 0");
				SetBeltSpeed(0);
				for (int i = 0; i < belts.Length; i++)
				{
					belts[i].grip.isLocked = true;
				}
				return;
			}
		}
		else
		{
			batTransform.position = tmpVector;
		}
		// The rider taunts whenever idle, except while perched, where the beating animation runs.
		if (!rider.isPlaying && state != BossState.PERCH_CANNON)
		{
			rider.Play(riderTaunt.GetNextRandom());
		}
	}
	
	private void ChangeState()
	{
		// Every state restarts the wait at backFlyWait; ENTER then shortens it to 1 s.
		stateWait.Countdown(backFlyWait);
		if (state == BossState.BACK_FLY)
		{
			SetBeltSpeed(beltSpeedBase);
			rider.Play("Taunt_A");
		}
		else if (state == BossState.ENTER)
		{
			patrol.patrolPoints = patrols[0].array;
			patrol.Reset(batTransform);
			batTransform.position = perch.position;
			bat.Play("Entrance_Landing");
			bat.CrossFadeQueued("Flap_Centre_Loop");
			rider.Play("Taunt_A");
			stateWait.Countdown(1);
		}
		else if (state == BossState.ATTACK_CENTER)
		{
			// Places the bat below the zone for the climb.
			batTransform.localPosition = new Vector3(0, -25, -9);
			bat.Play("Fly_Up_Centre");
		}
		// Clears hits from before the change so they cannot count in the new state.
		attackSuccess = false;
		tmpVector = batTransform.position;
		CheckPlayer();
	}
	
	/// <summary>
	/// Resets the arena when the camera falls over 20 units below the zone (zone y 100, camera 79 →
	/// reset). The restart flag stops repeats until trigger entry clears it, and also stops the
	/// recursive CheckPlayer inside ChangeState.
	/// </summary>
	private bool CheckPlayer()
	{
		if (!restart && hasStarted)
		{
			
			if (mainCameraTransform.position.y < myTransform.position.y - 20f)
			{
				
				if (gate != null)
				{
					gate.OpenGate();
				}
				restart = true;
				if (state == BossState.PERCH_CANNON)
				{
					bombDrops = 0;
					stateWait.End();
					state = BossState.ENTER;
					ChangeState();
				}
				riderTransform.parent = saddleTransform;
				riderTransform.localPosition = Vector3.zero;
				riderTransform.localRotation = riderSadleQuat;
				foreach (var saw in saws)
				{
					saw.data.doesPatrol = false;
				}
				foreach (var mag in magnets)
				{
					mag.active = true;
				}
				
				// Negative hit points are clamped to 0 before the HUD refreshes.
				if (bossHealth.hitPoints < 0)
				{
					bossHealth.SetHitPoints(0);
				}
				bossHealth.SetBossHUD();
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Does nothing before the fight starts. Belt 0 moves +y and belt 1 moves -y; every index also
	/// sets objectBelts, which must be at least as long as belts.
	/// </summary>
	private void SetBeltSpeed(float speed)
	{
		if (!hasStarted)
		{
			return;
		}
		uvUpdate.uvMaterials[uvBeltIdx].timeScale = speed;
		for (int i = 0; i < belts.Length; i++)
		{
			if (i == 0)
			{
				belts[i].move.y = speed;
			}
			if (i == 1)
			{
				belts[i].move.y = -speed;
			}
			objectBelts[i].data.tredSpeed = speed;
		}
	}
	
	private void SawStartDelay()
	{
		if (saws != null)
		{
			foreach (var saw in saws)
			{
				saw.data.patrolSpeed = 5f;
				saw.data.doesPatrol = true;
				// Saws patrol at speed 5, restarting from the zone's transform.
				saw.Reset(myTransform);
			}
		}
		SetBeltSpeed(beltSpeedBase);
	}
	
    /// <summary>
    /// Starts the fight on first entry or after a reset. A reset during BACK_FLY resumes back-fly;
    /// any other state re-enters.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
		if (!hasStarted || restart)
		{
	        if (other.CompareTag("Player"))
	        {
				hasStarted = true;
				SoundTrackProgression.neverStuck = true;
				restart = false;
				spawn.ManualStart(tnt);
				sawDelay.Countdown(0.8f);
				StatisticTracker.display.pauseSlider.LoadMenu(true);
				if (state != BossState.BACK_FLY)
				{
					state = BossState.ENTER;
					ChangeState();
					riderTransform.parent = saddleTransform;
					riderTransform.localPosition = Vector3.zero;
					riderTransform.localRotation = riderSadleQuat;
				}
				
				// spawnBlock on tnt[0] acts as a one-time flag: only the first entry activates the
				// gate, the boss HUD, the bombs and their spawners.
				if ((tnt[0] as FallingBreakable).spawnBlock)
				{
					SharedInfo.verticalGating.ActivateCurrentGate();
					bossHealth.TurnOn();
					for (int i = 0; i < bomb.Length; i++)
					{
						bombObject[i].SetActiveRecursively(true);
						bombBody[i].useGravity = true;
						bombBody[i].angularVelocity = new Vector3(120, 120, 120);
		            	bombBody[i].velocity = Vector3.zero;
					}
					for (int i = 0; i < bombSpawn.Length; i++)
					{
						bombSpawn[i].ManualStart(bombSpawnable);
					}
					
					(tnt[0] as FallingBreakable).spawnBlock = false;
				}
			}
        }
    }

}
