/*
 * Builds a squid boss scene under the test host and drives it frame by frame to check how the boss
 * answers hits, swallows and launches the hero, and how it ends. Start builds the scene inside one
 * Host.Build call and stores the parts in fields so Run, Pips and the tests can reach them. It
 * also records every "loading:begin" level number in asked, runs one frame and perches the hero.
 * Each test then feeds contacts through Host.Enter and advances time with Host.Frame, Host.Frames
 * or RunUntil, so Start has to run before any field is read.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J27 boss fight: squid.</summary>
public class BossSquidTests : Game
{
	/// <summary>
	/// Every frame in these tests lasts 0.03 s. Timing asserts such as 1 - dt, 8 u/s over 3 s, and
	/// Run's limit of 600 frames (18 s) are all counted in this step.
	/// </summary>
	const float dt = 0.03f;
	NinjaController hero;
	Gripable wall;
	BossFightSquid squid;
	Effect hitFx;
	SoundTrack music;
	DangerousObstacle blast, ball;
	/// <summary>
	/// Every level number sent on "loading:begin", in order, so a test can check both which level
	/// was asked for and how often.
	/// </summary>
	List<int> asked = new List<int>();

	/// <summary>
	/// Every clip gets the same length. Names that contain "Loop", or are exactly "Idle", loop; all
	/// others play once, so "IdleLoop3" loops and "Hit" does not.
	/// </summary>
	static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string name in clips)
			anim.AddClip(new AnimationClip(name, length, name.Contains("Loop") || name == "Idle" ? WrapMode.Loop : WrapMode.Once));
		return anim;
	}

	/// <summary>
	/// Puts a new object at (x, y, 10) and returns its T. It reuses a T the object already has,
	/// such as its Transform, and adds one otherwise.
	/// </summary>
	static T Part<T>(string name, float x, float y) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 10);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// A box-collider object carrying an Attackable and tagged "Attackable", which is how the head,
	/// weak spot and uvula are built.
	/// </summary>
	static Attackable Target(string name, float x, float y)
	{
		Attackable target = Part<BoxCollider>(name, x, y).gameObject.AddComponent<Attackable>();
		target.tag = "Attackable";
		return target;
	}

	/// <summary>
	/// A box-collider hazard at (5, 0, 10). Its AttackPack type is what tells a blast (AREA) from a
	/// ball (PROJECTILE) in these tests.
	/// </summary>
	static DangerousObstacle Danger(string name, AttackPack.AttackType type, int damage)
	{
		DangerousObstacle danger = Part<BoxCollider>(name, 5, 0).gameObject.AddComponent<DangerousObstacle>();
		danger.attackPack = new AttackPack();
		danger.attackPack.attackType = type;
		danger.attackPack.damage = damage;
		return danger;
	}

	/// <summary>
	/// Wires the squid at (5, 95, 10) with eleven sound effects, one tentacle, an enemy weapon, a
	/// STOMP-only weak spot with a child mesh whose material flips between ON and OFF, a head, a
	/// mouth, a stomach and a uvula with a bottom grip two units under it. It also adds the launch
	/// point, bubbles, a health HUD with three pips, and a cannon whose ball is the PROJECTILE
	/// hazard.
	/// </summary>
	static BossFightSquid Squid()
	{
		BossFightSquid s = Part<BossFightSquid>("Squid", 5, 95);
		// Eleven AudioEffects, each on its own object with its own AudioSource and a one-second
		// clip.
		s.gameObject.AddComponent<AudioBasket>().effects = new AudioEffect[11];
		for (int i = 0; i < 11; i++)
		{
			AudioEffect sound = s.GetComponent<AudioBasket>().effects[i] = Make("Sound" + i, typeof(AudioSource)).AddComponent<AudioEffect>();
			(sound.mySource = sound.GetComponent<AudioSource>()).clip = new AudioClip("Sound" + i, 1);
		}
		// A single tentacle whose display holds every clip name played in these tests.
		s.tentacle = new[] { new Tentacle() };
		s.tentacle[0].display = Anim(new GameObject("Tentacle"), 0.5f, "Down", "Up", "Loop", "Hit", "HitB",
			"Hit_Left", "Hit_Right", "Stuck_Left", "Stuck_Right", "Recover_Left", "recover_Right");
		// The weapon hurts the hero as an enemy.
		s.weapon = Part<BoxCollider>("Weapon", 5, 90).transform;
		s.weaponCollider = s.weapon.collider;
		s.weapon.tag = "Enemy";
		s.weapon.gameObject.AddComponent<PassiveAggressor>().attackPack = new AttackPack();
		s.weakness = Target("Weakness", 5, 96);
		s.weakness.type = AttackPack.AttackType.STOMP;
		GameObject spot = Make("Spot", typeof(MeshRenderer));
		spot.transform.parent = s.weakness.transform;
		Anim(spot, 0.5f, "Bounce2");
		s.head = Target("Head", 5, 105);
		s.headAnim = Anim(s.head.gameObject, 0.5f, "Hit", "Idle");
		s.squidEyes = new[] { new GameObject("EyeL").transform, new GameObject("EyeR").transform };
		s.squidTransform = s.transform;
		s.squidMouth = Part<Transform>("Mouth", 5, 80);
		s.squidMouthAnim = Anim(s.squidMouth.gameObject, 4, "Attack_A");
		s.stomachAnim = Anim(new GameObject("Stomach"), 0.5f, "Hit", "Idle");
		s.uvula = Target("Uvula", 5, 70);
		s.uvulaAnim = Anim(s.uvula.gameObject, 0.5f, "Stretch", "Idle", "Hit");
		s.uvulaGrip = PlayerTests.Wall("UvulaGrip", new Vector3(5, 68, 10), GripType.BOTTOM);
		s.launchPoint = Part<SpawnPoint>("Launch", 5, 90);
		s.bubbles = Add<ParticleEmitter>("Bubbles");
		s.bossHealth = Add<BossFightHealth>("Health");
		(s.bossHealth.bossHUD = new GameObject("HUD")).active = false;
		s.bossHealth.hitPointsDisplay = new[] { new GameObject("Pip0"), new GameObject("Pip1"), new GameObject("Pip2") };
		s.ON = new Material(Shader.Find("On"));
		s.OFF = new Material(Shader.Find("Off"));
		s.noticeEffectObject = new GameObject("Notice");

		// The cannon shares its objects for start target and spawn point. The first test reads its
		// pauseTimer right after a head blast.
		Cannon cannon = s.bossCannon = Part<Cannon>("BossCannon", 5, 60);
		cannon.attackable = cannon.gameObject.AddComponent<Attackable>();
		cannon.data = new CannonPrimitive();
		cannon.data.pauseTimes = new float[] { 100 };
		cannon.startTarget = cannon.cannonSpawn = cannon.transform;
		cannon.vertical = new RotationCursor();
		cannon.horizontal = new RotationCursor();
		cannon.display = Anim(cannon.gameObject, 0.5f, "IdleLoop", "Hit", "IdleLoop3");
		// Its ball is the "Ball" that the host lands on the uvula.
		cannon.projectileDanger = Danger("Ball", AttackPack.AttackType.PROJECTILE, 1);
		cannon.cannonBall = cannon.projectileDanger.transform;
		(cannon.projectileAggressor = cannon.cannonBall.gameObject.AddComponent<PassiveAggressor>()).attackPack = new AttackPack();
		return s;
	}

	/// <summary>
	/// more runs inside the same build, after all the standard parts exist, so a test can add parts
	/// that refer to them, as the grab test does. The listener is added after the build, then one
	/// frame runs before the hero is perched.
	/// </summary>
	void Start(System.Action more = null)
	{
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(3, true);
			// The wall sits at x 1 with a left grip; Perch puts the hero half a unit to its right.
			wall = PlayerTests.Wall("Wall", new Vector3(1, 100, 0), GripType.LEFT);
			BuildFader();
			// The panel a respawn hides.
			StatHelperComplete panel = Add<StatHelperComplete>("Panel");
			panel.elapsedComplete = panel.coinsComplete = Make("Text", typeof(MeshRenderer)).AddComponent<TextMesh>();
			panel.myBroker = Make("Broker", typeof(Camera)).AddComponent<InterfaceBroker>();
			Part<VerticalFocus>("Focus", 5, 100).cameraHeight = 20;
			hitFx = Add<Effect>("HitFx");
			hitFx.type = Effect.EffectType.HIT;
			hitFx.particles = new SubEffectParticle[0];
			hitFx.nested = new SubEffectNested[0];
			music = Add<SoundTrack>("Music");
			music.playOnAwake = true;
			music.loops = new StartLoop[3];
			for (int i = 0; i < 3; i++)
				(music.loops[i] = new StartLoop()).loop = new AudioClip("Loop" + i, 1);
			squid = Squid();
			blast = Danger("Blast", AttackPack.AttackType.AREA, 2);
			ball = squid.bossCannon.projectileDanger;
			if (more != null)
				more();
		});
		Messenger<int>.AddListener("loading:begin", delegate(int n) { asked.Add(n); });
		Host.Frame(dt);
		Perch();
	}

	/// <summary>The hero back on the wall, at y 100.</summary>
	void Perch()
	{
		// Placing the hero and then entering the wall's collider is what gets the hero gripping
		// again between rounds and after a respawn.
		hero.Show(new Vector3(1.5f, 100, 0));
		Host.Enter(hero.collider, wall.collider);
	}

	void Run(BossFightSquid.BossState state)
	{
		// Steps dt frames until the squid reports the given state, for at most 600 frames.
		RunUntil(() => squid.bossState == state, 600, dt);
	}

	/// <summary>The health pips lit, e.g. "011".</summary>
	string Pips()
	{
		// One character per pip in display order, "1" when that pip is active. The first test
		// expects "000" at the start and pips lighting from the right as rounds are won.
		string lit = "";
		foreach (GameObject pip in squid.bossHealth.hitPointsDisplay)
			lit += pip.active ? "1" : "0";
		return lit;
	}

	/// <summary>
	/// Each round lands a blast on the head, waits through HIDE and EAT into STOMACH, then lands a
	/// ball on the uvula and waits for LAUNCH. Three rounds light all three pips and ask for level
	/// 9.
	/// </summary>
	[Fact]
	public void ThreeBlastsAndBallsBeatTheSquidAndAskForLevel9()
	{
		Start();
		Assert.True(squid.bossHealth.bossHUD.active && squid.tentacle[0].display.IsPlaying("Up"));
		Assert.Equal("000", Pips());
		for (int round = 1; round <= 3; round++)
		{
			// A ball on the uvula during the climb is cleared by the blast: it never counts.
			Host.Enter(squid.uvula.collider, ball.collider);
			float height = squid.transform.position.y;
			Host.Enter(squid.head.collider, blast.collider);
			Host.Frame(dt);
			Assert.True(squid.bossState == BossFightSquid.BossState.HIDE && squid.tentacleState == BossFightSquid.TentacleState.STUCK);
			Assert.True(squid.tentacle[0].display.IsPlaying("Down") && squid.headAnim.IsPlaying("Hit"));
			// The blast frame sets the cannon's pause timer to 1 and counts it down by one dt in
			// the same frame: 1 - 0.03 = 0.97.
			Assert.Equal(1 - dt, squid.bossCannon.pauseTimer.current, 3);
			Run(BossFightSquid.BossState.EAT);
			// After "Hit" it sank 8 u/s for 3 s.
			Assert.Equal(height - 24, squid.transform.position.y, 1);
			// The last 30 % of the swallow runs at time scale 0.3, the mouth on the hero's x.
			RunUntil(() => Time.timeScale < 1, 200, dt);
			// During the slowed part the mouth follows the hero's x; once STOMACH is reached it is
			// back at (5, 80, 10) and the time scale is 1 again.
			Assert.Equal(hero.transform.position.x, squid.squidMouth.position.x, 3);
			Run(BossFightSquid.BossState.STOMACH);
			Assert.Equal(new Vector3(5, 80, 10), squid.squidMouth.position);
			Assert.Equal(1, Time.timeScale);
			Host.Frames(5, dt);
			// Five frames into STOMACH the uvula still shows no hit, so the ball that entered
			// during the climb did not count.
			Assert.False(squid.uvulaAnim.IsPlaying("Hit"));
			Host.Enter(squid.uvula.collider, ball.collider);
			Host.Frame(dt);
			Assert.True(squid.uvulaAnim.IsPlaying("Hit") && hitFx.isAwake);
			Assert.Equal(squid.uvula.transform.position, hitFx.transform.position);
			// Health at the uvula hit is 3 - round, and by LAUNCH it is one lower: 2 then 1 in
			// round one, 1 then 0 in round two, 0 then -1 in round three.
			Assert.Equal(3 - round, squid.bossHealth.hitPoints);
			Run(BossFightSquid.BossState.LAUNCH);
			Assert.Equal(2 - round, squid.bossHealth.hitPoints);
			// The player's cannon item count equals the round number, so it rises by one with each
			// launch.
			Assert.Equal(round, StatisticTracker.player.cannon.item);
			// Round three stops before the climb, since the fight is over and the level is asked
			// for.
			if (round == 3)
				break;
			Assert.Equal(round == 1 ? "001" : "011", Pips());
			Assert.Empty(asked);
			// After the climb and 40 more frames the music loop index equals the round just won;
			// Perch puts the hero back on the wall for the next round.
			Run(BossFightSquid.BossState.CLIMB);
			Host.Frames(40, dt);
			Assert.Equal(round, music.currentLoop);
			Perch();
		}
		Assert.Equal("111", Pips());
		Assert.Equal(new[] { 9 }, asked);
	}

	[Fact]
	public void OnlyAreaBlastsHideTheSquidAndOnlyProjectilesLaunchTheHero()
	{
		Start();
		// A ball on the head does nothing: the squid stays in CLIMB.
		Host.Enter(squid.head.collider, ball.collider);
		Host.Frame(dt);
		Assert.Equal(BossFightSquid.BossState.CLIMB, squid.bossState);
		Host.Enter(squid.head.collider, blast.collider);
		// A blast on the head runs on through HIDE and EAT to STOMACH, as in the first test.
		Run(BossFightSquid.BossState.STOMACH);
		// A blast on the uvula still hurts the squid at 40 % but launches nobody.
		Host.Enter(squid.uvula.collider, blast.collider);
		// After 80 frames (2.4 s) health is 1 and the squid is still in STOMACH, with no attack
		// recorded on the uvula.
		Host.Frames(80, dt);
		Assert.Equal(1, squid.bossHealth.hitPoints);
		Assert.Equal(BossFightSquid.BossState.STOMACH, squid.bossState);
		Assert.False(squid.uvula.gotAttack);
		// Any phase but the climb ends once the hero is above 125.
		hero.Show(new Vector3(5, 130, 0));
		Host.Frame(dt);
		Assert.Equal(BossFightSquid.BossState.CLIMB, squid.bossState);
		Assert.Equal(Vector3.zero, squid.bubbles.worldVelocity);
	}

	[Fact]
	public void AWeakSpotStompHoldsTheTentacleStuckOnlyOutOfFreefall()
	{
		Start();
		// The respawn hides the hero; once the hero shows again, Perch puts them back on the wall.
		hero.Respawn();
		RunUntil(() => !hero.hidePlayer, 200, dt);
		Perch();
		Renderer spot = squid.weakness.GetComponentInChildren<Renderer>();
		RunUntil(() => squid.tentacleState == BossFightSquid.TentacleState.STUCK, 60, dt);
		Assert.True(squid.noticeEffectObject.active);
		// Open, but not to a hero on the wall.
		Assert.False(squid.weakness.collider.enabled);
		// A touch from the enemy weapon throws the hero into freefall and turns the weak spot's
		// collider on.
		Host.Enter(hero.collider, squid.weaponCollider);
		Host.Frame(dt);
		Assert.True(hero.isFreefall && squid.weakness.collider.enabled);
		// A freefall stomp records no attack; the notice stays on and the spot stays ON.
		Host.Enter(hero.collider, squid.weakness.collider);
		Host.Frame(dt);
		Assert.False(squid.weakness.gotAttack);
		Assert.True(squid.noticeEffectObject.active && spot.sharedMaterial == squid.ON);
		// It recovers after its 2 s.
		RunUntil(() => squid.tentacleState == BossFightSquid.TentacleState.RECOVER, 70, dt);

		Perch();
		RunUntil(() => squid.tentacleState == BossFightSquid.TentacleState.STUCK, 200, dt);
		// After PlayerTests.Drag the hero is out of freefall, and a stomp then turns the notice
		// off and the spot to OFF.
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Enter(hero.collider, squid.weakness.collider);
		Host.Frame(dt);
		Assert.False(hero.isFreefall || squid.noticeEffectObject.active);
		Assert.Same(squid.OFF, spot.sharedMaterial);
		// Now it stays stuck for 8 s.
		Host.Frames(100, dt);
		Assert.Equal(BossFightSquid.TentacleState.STUCK, squid.tentacleState);
		RunUntil(() => squid.tentacleState == BossFightSquid.TentacleState.RECOVER, 200, dt);
		Assert.Same(squid.ON, spot.sharedMaterial);
	}

	[Fact]
	public void TheGrabEventOpensTheGateSinksTheSquidAndTheCannonAndLoadsTheNextLevel()
	{
		BossFightSquidGrab grab = null;
		// The grab component and its gate, squid node and cannon node are added inside Start's
		// build, so they exist before the first frame runs.
		Start(delegate {
			grab = Add<BossFightSquidGrab>("Grab");
			grab.openGate = Make("Gate", typeof(OffSwitch), typeof(Gate)).GetComponent<Gate>();
			grab.openGate.offswitch = grab.openGate.GetComponent<OffSwitch>();
			grab.openGate.leftGate = grab.openGate.rightGate = new GameObject("Door").transform;
			grab.openGate.magnets = new Collider[0];
			grab.openGate.remoteOnly = true;
			grab.squidNode = Part<Transform>("SquidNode", 5, 95);
			grab.cannonBoss = Part<Transform>("CannonBoss", 5, 60);
			grab.nextLevel = 10;
			grab.myEvent = Add<RomperEvent>("GrabEvent");
		});
		Assert.Equal(Gate.GateState.CLOSED, grab.openGate.myState);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		Vector3 hold = hero.transform.position;
		// As the grab clip's event would.
		Host.SendObject(grab.gameObject, "GrabCannonBoss", null);
		Assert.Equal(Gate.GateState.OPENING, grab.openGate.myState);
		Assert.Equal(new[] { 10 }, asked);
		Host.Frames(10, dt);
		// Ten frames of 0.03 s is 0.3 s. The squid node sinks 10 u/s, 95 - 3 = 92, and the cannon
		// node sinks 100 u/s, 60 - 30 = 30.
		Assert.Equal(95 - 10 * 10 * dt, grab.squidNode.position.y, 3);
		Assert.Equal(60 - 10 * 100 * dt, grab.cannonBoss.position.y, 3);
		// The hero is paused in mid-air.
		Assert.False(hero.isGrip);
		Assert.Equal(hold, hero.transform.position);
	}
}
