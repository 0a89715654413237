/*
 * Runs a staged squid boss fight, driven each frame by CentralUpdate. While bossState is CLIMB,
 * the active tentacle loops through show, loop, attack, stuck and recover, steering toward
 * tentacleGoal by the player's height and exposing the weakness when stuck. An area attack on the
 * head starts HIDE, then EAT, then STOMACH, where uvula hits damage the cannon and boss health; a
 * projectile hit triggers LAUNCH back to CLIMB. stateChange times the boss phases, tentacleWait
 * times tentacle steps, and Start must cache positions and components first.
 */
using UnityEngine;

public class BossFightSquid : CUMonoBehaviour, RemoteTriggerReciever
{
	public enum BossState
	{
		CLIMB,
		HIDE,
		STOMACH,
		LAUNCH,
		FALL,
		EAT
	}
	
	public enum TentacleState
	{
		SHOW,
		HIDE,
		ATTACK,
		STUCK,
		RECOVER,
		LOOP,
		HIT
	}

	public Gripable leftBoundary, rightBoundary;

	//squid hands
	public Tentacle[] tentacle;
	/// <summary>
	/// Player heights between 101 and 106 are where the tentacle tracks the player; from 106 up to
	/// about 116 the tentacle swings at the player instead.
	/// </summary>
	private float bottomTentacleRange = 101f, topTentacleRange = 106f;
	private Vector3 tentacleHome;
	private Vector3 tentacleGoal;
	//attack the squid hands
	public Transform weapon;
	public Collider weaponCollider;
	public Attackable weakness;
	private Animation weaknessAnim;
	private Renderer weaknessRenderer;
	private Collider weaknessCollider;
	private bool weaknessOn;

	//squid's head
	public Attackable head;
	public Animation headAnim;

	//squid body
	public Transform[] squidEyes;
	public Transform squidTransform;
	private Vector3 squidHome;
	public Animation squidMouthAnim;
	public Transform squidMouth;
	public Animation stomachAnim;
	private Vector3 squidMouthHome;
	public Animation uvulaAnim;
	public Attackable uvula;

	public Gripable uvulaGrip;
	
	public SpawnPoint launchPoint;

	public BossState bossState;
	private Timer stateChange;

	public int currentTentacle;
	public TentacleState tentacleState;
	public bool attackRight;
	private Timer tentacleWait;

	private GameObject fadeToBlack;
	private LoadingFader fader;

	public Cannon bossCannon;
	public ParticleEmitter bubbles;
	
	private AudioBasket myAudio;
	public BossFightHealth bossHealth;
	
	public Material ON, OFF;
	public GameObject noticeEffectObject;
	
	private Timer laugh;
	
	void Start ()
	{
		myAudio = GetComponent("AudioBasket") as AudioBasket;
		
		squidHome = squidTransform.position;
		squidMouthHome = squidMouth.position;
		
		// Reads currentTentacle as it stands before the reset to 0 below.
		tentacleHome = tentacle[currentTentacle].display.transform.position;
		
		weaknessCollider = weakness.collider;
		
		weaknessAnim = weakness.GetComponentInChildren(typeof(Animation)) as Animation;
		weaknessRenderer = weakness.GetComponentInChildren(typeof(Renderer)) as Renderer;
		
		foreach (Tentacle t in tentacle)
		{
			t.Start();
			t.display.Play("Down");
		}
		// Every tentacle is lowered and only tentacle 0 is raised, so that tentacle is the one
		// this class drives.
		currentTentacle = 0;
		tentacle[currentTentacle].display.Play("Up");

		bossHealth.TurnOn();
		
		weaknessRenderer.renderer.sharedMaterial = ON;
		// Starting the goal at the tentacle's own position keeps the Lerp in CentralUpdate from
		// moving it before any state sets a goal.
		tentacleGoal = tentacle[currentTentacle].myTransform.position;
	}

	public override void CentralUpdate(float dt)
	{
		if (bossState != BossState.CLIMB) {
			if (SharedInfo.mainPlayerController != null) {
				// A dead player (hitPoints below 0) or one above y 125 resets the fight to CLIMB,
				// undoing the phase effects.
				if (SharedInfo.mainPlayerController.hitPoints < 0 || SharedInfo.mainPlayer.y > 125) {
					noticeEffectObject.SetActiveRecursively(false);
					bossState = BossState.CLIMB;
					bubbles.worldVelocity = new Vector3(0, 0, 0);
					weaponCollider.enabled = true;
				}
			}
		}
		//HIDE SMASH mechanic
		//player attack the head
		if (head.gotAttack && head.attackPack.attackType == AttackPack.AttackType.AREA)
		{
			head.HarvestAttack();
			// After three seconds of sinking, HIDE turns into EAT.
			stateChange.Countdown(3f);
			bossState = BossState.HIDE;
			tentacleState = TentacleState.STUCK;
			tentacle[currentTentacle].display.CrossFade("Down");
			headAnim.Play("Hit");
			headAnim.CrossFadeQueued("Idle");
			bubbles.worldVelocity = new Vector3(0f, 4f, 0f);
			myAudio.PlayAudioIndex(0);
			uvula.HarvestAttack();
			bossCannon.pauseTimer.Countdown(1f);
			SharedInfo.cameraScrolling.ShakeCamera(1f, 1f);
			myAudio.PlayAudioIndex(4);
			
			weaponCollider.enabled = false;
			weaknessOn = false;
		}
		
		//ATTACK Mechanic
		if (tentacleState != TentacleState.STUCK && tentacleState != TentacleState.HIT && SharedInfo.mainPlayer.y > topTentacleRange && SharedInfo.mainPlayer.y < topTentacleRange + 10) {
			weaponCollider.enabled = true;
			weaknessOn = false;
			tentacleState = TentacleState.HIT;
			if (SharedInfo.mainPlayer.x > 5) {
				tentacle[currentTentacle].display.CrossFade("Hit");
			} else {
				tentacle[currentTentacle].display.CrossFade("HitB");
			}
			tentacleWait.Countdown(0.2f);
		}
		
		// During HIT the tentacle stays 9 below and 2.5 beside the player, with z fixed at 5. For
		// example, a player at (8, 110) with "Hit" playing gives a goal of (5.5, 101, 5).
		if (tentacleState == TentacleState.HIT && SharedInfo.mainPlayer.y > topTentacleRange && SharedInfo.mainPlayer.y < topTentacleRange + 8) {
			tentacleGoal = tentacle[currentTentacle].myTransform.position;
			if (tentacle[currentTentacle].display.IsPlaying("Hit")) {
				tentacleGoal.x = SharedInfo.mainPlayer.x - 2.5f;
			} else {
				tentacleGoal.x = SharedInfo.mainPlayer.x + 2.5f;
			}
			tentacleGoal.y = SharedInfo.mainPlayer.y - 9;
			tentacleGoal.z = 5;
		}
		
		if (bossState == BossState.CLIMB) {
			// For example, a player at x 7 gives rot 13, and both eyes turn by -13 degrees around
			// z.
			float rot = (SharedInfo.mainPlayer.x - 5f) * 6.5f;
			squidEyes[0].localRotation = Quaternion.Euler(0, 0, -rot);
			squidEyes[1].localRotation = Quaternion.Euler(0, 0, -rot);
		}
		
		if (!myAudio.IsPlayingIndex(7) && !myAudio.IsPlayingIndex(8)) {
			// Unity's integer Random.Range excludes the upper bound, so this picks clip 7 or 8.
			myAudio.PlayAudioIndex(Random.Range(7,9));
		}
		
		tentacleWait.RunEnd(dt);
		// Tentacle steps advance only once tentacleWait has expired. The order is SHOW to LOOP to
		// ATTACK to STUCK to RECOVER, then back to LOOP.
		if (!tentacleWait.isRunning && bossState == BossState.CLIMB)
		{
			if (Vector3.Distance(squidTransform.position, squidHome) > 0) {
				// Returns the squid to its starting position after HIDE has sunk it.
				squidTransform.position = Vector3.Lerp(squidTransform.position, squidHome, dt);
			}
			if (tentacleState == TentacleState.SHOW && !tentacle[currentTentacle].display.isPlaying)
			{
				tentacleState = TentacleState.LOOP; 
				tentacle[currentTentacle].display.CrossFade("Loop");
				tentacleWait.Countdown(0.2f);
			}
			else if (tentacleState == TentacleState.ATTACK && !tentacle[currentTentacle].display.isPlaying)
			{
				// Drops any attack already pending so the weakness opens with a clean slate.
				weakness.HarvestAttack();
				tentacleState = TentacleState.STUCK;
				if (!attackRight) {
					tentacle[currentTentacle].display.CrossFade("Stuck_Left");
				} else {
					tentacle[currentTentacle].display.CrossFade("Stuck_Right");
				}
				weaknessOn = true;
				noticeEffectObject.SetActiveRecursively(true);
				// The weakness stays open for two seconds, unless a hit extends the wait to eight.
				tentacleWait.Countdown(2f);
			}
			else if (tentacleState == TentacleState.STUCK)
			{
				weaponCollider.enabled = false;
				weaknessOn = false;
				weaknessRenderer.renderer.sharedMaterial = ON;
				noticeEffectObject.SetActiveRecursively(false);
				
				tentacleState = TentacleState.RECOVER;
				if (!attackRight) {
					tentacle[currentTentacle].display.CrossFade("Recover_Left");
				} else {
					tentacle[currentTentacle].display.CrossFade("recover_Right");
				}
				weaknessAnim.Play("Bounce2");
			}
			else if (tentacleState == TentacleState.RECOVER || tentacleState == TentacleState.HIT)
			{
				if (!tentacle[currentTentacle].display.isPlaying)
				{
					tentacleGoal.x = 5;
					tentacleGoal.z = 7.5f;
					weaponCollider.enabled = false;
					tentacleState = TentacleState.LOOP;
					tentacle[currentTentacle].display.CrossFade("Loop");
					tentacleWait.Countdown(1f);
				}
			}
			else if (tentacleState == TentacleState.LOOP)
			{
				weaponCollider.enabled = true;
				tentacleState = TentacleState.ATTACK;
				// The swing side follows the player's side of x 5, and attackRight picks the
				// matching stuck and recover clips.
				if (SharedInfo.mainPlayer.x < 5)
				{
					attackRight = false;
					tentacle[currentTentacle].display.CrossFade("Hit_Left");
				}
				else
				{
					attackRight = true;
					tentacle[currentTentacle].display.CrossFade("Hit_Right");
				}
				weaknessOn = false;
			}
			
			if (tentacleState == TentacleState.ATTACK &&
				SharedInfo.mainPlayer.y < topTentacleRange && SharedInfo.mainPlayer.y > bottomTentacleRange)
			{
				// Between 101 and 106, the attacking tentacle aims 9 units below the player.
				tentacleGoal.y = SharedInfo.mainPlayer.y - 9f;
			}
		}
		else
		{
			// Reached while tentacleWait is still running, or outside CLIMB.
			if (tentacleState == TentacleState.LOOP)
			{
				if ((SharedInfo.mainPlayer.y < topTentacleRange && SharedInfo.mainPlayer.y > bottomTentacleRange))
				{
					// Ending the wait early lets the LOOP to ATTACK step run on the next frame.
					tentacleWait.End();
				}
				MoveTentacleVertical();
			}
			else if (tentacleState == TentacleState.STUCK)
			{
				if (weakness.gotAttack)
				{
					weakness.HarvestAttack();
					
					// Hits taken while the player is in freefall are consumed but don't count.
					if (SharedInfo.mainPlayerController.isFreefall == false)
					{
						tentacleWait.Countdown(8);
						
						weaknessRenderer.renderer.sharedMaterial = OFF;
						noticeEffectObject.SetActiveRecursively(false);
						myAudio.PlayAudioIndex(9);
					}
				}
			}
		}
		
		//HIDE Mechanic
		if (bossState == BossState.HIDE && stateChange.isRunning && !headAnim.IsPlaying("Hit"))
		{
			if (stateChange.RunEnd(dt))
			{
				stateChange.Countdown(4f);
				bossState = BossState.EAT;
				squidMouthAnim.Play("Attack_A");
			}
			else
			{
				squidTransform.position += new Vector3(0f, -8 * dt, 0f);
			}
		}
		//EAT mechanic
		else if (bossState == BossState.EAT && stateChange.isRunning)
		{
			// The percent is read before RunEnd advances the timer.
			float p = stateChange.GetPercent();
			// EAT ends when its four seconds run out or when the player drops more than 10 units
			// below the mouth; time scale is restored to 1 on the way out.
			if (stateChange.RunEnd(dt) || SharedInfo.mainPlayer.y < (squidMouth.position.y - 10))
			{
				bossState = BossState.STOMACH;
				squidMouth.position = squidMouthHome;
				stateChange.End();
				SharedInfo.centralUpdate.SetTimeScale(1, gameObject.name + " bossState == BossState.EAT");
				myAudio.PlayAudioIndex(2);
				myAudio.PlayAudioIndex(5);
				laugh.Countdown(1);
			}
			else if (p < 0.3f)
			{
				// While the percent is below 0.3, the mouth snaps to the player's x, rises at 30
				// units per second, and time runs at 0.3 speed.
				squidMouth.position += new Vector3(SharedInfo.mainPlayer.x - squidMouth.position.x, 30 * dt, 0f);
				SharedInfo.centralUpdate.SetTimeScale(0.3f, gameObject.name + " bossState == BossState.EAT, percentage < 0.3f");
			}
		}
		///STOMACH mechanic
		else if (bossState == BossState.STOMACH)
		{
			if (uvulaGrip.isGrip && !uvulaAnim.IsPlaying("Stretch"))
			{
				uvulaAnim.CrossFade("Stretch");
				uvulaAnim.CrossFadeQueued("Idle");
			}
			
			// The laugh clip plays one second after entering STOMACH.
			if (laugh.isRunning && laugh.RunEnd(dt))
			{
				myAudio.PlayAudioIndex(3);
			}
			
			if (!stateChange.isRunning)
			{
				//drop ball down
				if (uvula.gotAttack)
				{
					stateChange.Countdown(2f);
					uvulaAnim.Stop();
					uvulaAnim.Play("Hit");
					uvulaAnim.PlayQueued("Idle");
					SharedInfo.effectsMarket.SpawnAtPosition(uvula.myPosition, Effect.EffectType.HIT);
					SharedInfo.audioMarket.PlayEffect(uvula.myPosition, AudioEffect.AudioEffectType.WOOD_HIT);
					myAudio.PlayAudioIndex(6);
				}
			}
			else if (stateChange.GetPercent() < 0.4f && !stomachAnim.IsPlaying("Hit"))
			{
				stomachAnim.Play("Hit");
				stomachAnim.PlayQueued("Hit");
				stomachAnim.PlayQueued("Idle");
				SharedInfo.cameraScrolling.ShakeCamera(stateChange.current, 3f);
				bossCannon.Hit();
				bossCannon.display.Play("IdleLoop3");
				
				myAudio.PlayAudioIndex(0);
				myAudio.PlayAudioIndex(10);
				
				// A true result from HitBoss loads level 9; otherwise the soundtrack moves to its
				// next loop.
				if (bossHealth.HitBoss())
				{
					LoadingFader.GetFader().LoadStart(9);
				}
				else
				{
					SharedInfo.soundtrack.NextLoop();
				}
			}
			else if (stateChange.RunEnd(dt))
			{
				// Only a projectile hit, with the player still alive, launches the player out. Any
				// other hit just resets the uvula.
				if (uvula.attackPack.attackType == AttackPack.AttackType.PROJECTILE
					&& SharedInfo.mainPlayerController.hitPoints > 0)
				{
					bossState = BossState.LAUNCH;
					SharedInfo.mainPlayerController.BoostFromPortal(launchPoint.myTransform.position, new Vector3(0, 20, 0));
					stateChange.Countdown(0.5f);
					myAudio.PlayAudioIndex(1);
					myAudio.PlayAudioIndex(2);
				}
				uvula.HarvestAttack();
			}
		}
		//LAUNCH mechanic
		else if (bossState == BossState.LAUNCH)
		{
			// The player is boosted each frame until 0.5 seconds pass or the player is above the
			// screen.
			if (stateChange.RunEnd(dt) || SharedInfo.cameraFocus.AboveScreen(SharedInfo.mainPlayer))
			{
				bossState = BossState.CLIMB;
				noticeEffectObject.SetActiveRecursively(false);
				bubbles.worldVelocity = new Vector3(0, 0, 0);
			}
			else
			{
				SharedInfo.mainPlayerController.BoostUp();
			}
		}
		
		if (bossState == BossState.CLIMB)
		{
			// Eases toward the goal by Time.deltaTime times 4 each frame, using Unity's frame
			// delta rather than dt.
			tentacle[currentTentacle].myTransform.position = 
				Vector3.Lerp(tentacle[currentTentacle].myTransform.position,
							 tentacleGoal, Time.deltaTime * 4);
			
			// The weakness can be hit only while it is exposed and the player is not gripping.
			weaknessCollider.enabled = weaknessOn && (!SharedInfo.mainPlayerController.isGrip);
		}
	}
	
	/// <summary>
	/// Sets the goal height so the tentacle top sits 6 below the player. For example, a player at y
	/// 103 gives 97, a player below 101 gives 95, and a player above 106 gives 100.
	/// </summary>
	public void MoveTentacleVertical()
	{
		//stay between boundaries above player
		float weaknessOffset = 6; //this offset is from top of tentacle to player
		if (SharedInfo.mainPlayer.y < topTentacleRange && SharedInfo.mainPlayer.y > bottomTentacleRange) {
			tentacleGoal.y = SharedInfo.mainPlayer.y - weaknessOffset;
		} else { //we are outside boundaries, go to outer limit, is not already there
			if (SharedInfo.mainPlayer.y < bottomTentacleRange &&
				tentacle[currentTentacle].myTransform.position.y != bottomTentacleRange -weaknessOffset) {
				tentacleGoal.y = bottomTentacleRange - weaknessOffset;
			}
			else if (SharedInfo.mainPlayer.y > topTentacleRange &&
				tentacle[currentTentacle].myTransform.position.y != topTentacleRange - weaknessOffset) {
				tentacleGoal.y = topTentacleRange - weaknessOffset;
			}
		}
	}
	
	/// <summary>
	/// Present to satisfy RemoteTriggerReciever; remote triggers have no effect here.
	/// </summary>
	public void RemoteTrigger(Collider other, int idx)
	{
	}
}
