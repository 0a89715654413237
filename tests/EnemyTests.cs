/*
 * Tests the hero's contact with enemies in a built scene: stomping a Goomba, being hurt by a
 * PassiveAggressor, stomping a Cannon, a Propeller carrying a RoboRooster, a chaser choosing its
 * gate's off switch, and a kill zone. Most tests go through Start, which builds the scene inside
 * Host.Build, runs one frame, respawns the hero and waits until it is shown, grips it to WallA and
 * then drags to launch it. An optional delegate adds more pieces to that same build. Each test
 * then drives contacts with Host.Enter and time with Host.Frame or Host.Frames, and asserts on
 * positions, velocities, sound counts and flags.
 */
using UnityEngine;
using Xunit;

/// <summary>J07 player attacks and enemies.</summary>
public class EnemyTests : Game
{
	/// <summary>
	/// Set by Start's build delegate; TheFirstLifeHasAllItsHitPoints builds its own scene and
	/// reassigns hero and enemy.
	/// </summary>
	NinjaController hero;
	Gripable wall;
	Goomba goomba;
	PassiveAggressor enemy;
	/// <summary>
	/// The tests read its plays counter before and after a contact and expect the stomp and the
	/// hurt to add two each.
	/// </summary>
	AudioSource sfx;

	/// <summary>The J07 set with the hero launched from WallA; `more` builds more of the scene.</summary>
	void Start(System.Action more)
	{
		// Everything made inside this delegate belongs to one scene build; `more` runs last,
		// inside the same build.
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(2, true);
			wall = PlayerTests.Wall("WallA", new Vector3(1, 0, 0), GripType.LEFT);
			StatHelperComplete complete = Add<StatHelperComplete>("Complete");
			complete.elapsedComplete = Make("Elapsed", typeof(MeshRenderer)).AddComponent<TextMesh>();
			complete.coinsComplete = Make("Coins", typeof(MeshRenderer)).AddComponent<TextMesh>();
			complete.gateName = Add<TextMesh>("GateName");
			complete.myBroker = Make("Broker", typeof(Camera)).AddComponent<InterfaceBroker>();
			complete.stars = new Renderer[] { Add<MeshRenderer>("Star1"), Add<MeshRenderer>("Star2"), Add<MeshRenderer>("Star3") };
			complete.reset = Add<MeshRenderer>("Reset");
			complete.bonusRenderer = new Renderer[0];
			complete.bonus = new GameObject("Bonus").transform;
			Add<DebrisMarket>("Debris");
			DebrisBurst burst = Add<DebrisBurst>("Burst");
			burst.burstType = DebrisBurst.BurstType.ROBOT;
			burst.burstMeshes = new Transform[0];
			burst.isAwake = false;
			// The same OffSwitch is handed to goomba.offSwitch below.
			OffSwitch section = Add<OffSwitch>("SectionOn");

			// The Goomba sits at (6, 2, 0), tagged Attackable, with an upward reaction; after a
			// stomp the hero is expected at (5.7, 2, 0) moving straight up.
			GameObject a = Make("GoombaA", typeof(BoxCollider));
			a.tag = "Attackable";
			a.transform.position = new Vector3(6, 2, 0);
			a.AddComponent<Attackable>().reAction = new Vector3(0, 1, 0);
			PatrolScript patrol = a.AddComponent<PatrolScript>();
			patrol.data = new PatrolScriptPrimitive();
			patrol.patrolPoints = new Transform[0];
			goomba = a.AddComponent<Goomba>();
			goomba.data = new GoombaPrimitive();
			goomba.data.moveTime = 1;
			goomba.data.waitTime = 1;
			goomba.data.moveSpeed = new Vector3(0, 2, 0);
			goomba.display = a.AddComponent<Animation>();
			goomba.display.AddClip(new AnimationClip("Inch_Worm_Idle", 1, WrapMode.Loop));
			goomba.carryMesh = new MeshSwap[0];
			goomba.breakLogs = new Transform[0];
			goomba.holdLog = new GameObject("Log").transform;
			goomba.holdLogParent = new GameObject("LogParent").transform;
			goomba.offSwitch = section;

			// EnemyB sits at (5.7, 6, 0), straight above where the stomp leaves the hero, so a
			// bounce can reach it. Its sword hit of 1 damage points along +x, the sign the hurt
			// test sees in the hero's x velocity.
			GameObject b = Make("EnemyB", typeof(BoxCollider));
			b.tag = "Enemy";
			b.transform.position = new Vector3(5.7f, 6, 0);
			enemy = b.AddComponent<PassiveAggressor>();
			enemy.attackPack = new AttackPack();
			enemy.attackPack.attackType = AttackPack.AttackType.SWORD;
			enemy.attackPack.damage = 1;
			enemy.attackPack.attackDir = new Vector3(1, 0, 0);
			// `more` may be null; then only the fixed set is built.
			if (more != null)
				more();
		});
		// Read only after the build, because it comes through SharedInfo.sharedSettings, which the
		// scene just built supplies.
		sfx = SharedInfo.sharedSettings.playerAudio.ouch.mySource;
		Host.Frame(0.05f);
		hero.Respawn();
		// Waits at most 200 frames of 0.05 s (10 s) for the hero to show; if it does not, RunUntil
		// fails the test.
		RunUntil(() => !hero.hidePlayer, 200, 0.05f);
		// The hero grips WallA first, so the drag from (100, 400) to (180, 480) launches it off
		// the wall.
		Host.Enter(wall.collider, hero.collider);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
	}

	[Fact]
	public void AStompKillsAGoombaAndAnEnemyHurtsTheHero()
	{
		Start(null);
		// The drag has already taken the hero off WallA.
		Assert.False(hero.isGrip);
		int plays = sfx.plays;
		// The stomp bounces the hero up off the Goomba (attack voice and landing sound).
		Host.Enter(hero.collider, goomba.collider);
		PlayerTests.Near(new Vector3(5.7f, 2, 0), hero.motion.position);
		PlayerTests.Near(new Vector3(0, 25.3f, 0), hero.motion.velocity);
		Assert.Equal(plays + 2, sfx.plays);
		// Four more frames let the stomped Goomba be parked at (0, -20, 0) and put to sleep.
		Host.Frames(4, 0.05f);
		PlayerTests.Near(new Vector3(0, -20, 0), goomba.transform.position);
		Assert.False(goomba.isAwake);

		// The enemy knocks the hero along its attack and down (ouch and hurt sounds).
		Host.Enter(hero.collider, enemy.collider);
		Assert.True(hero.isFreefall);
		PlayerTests.Near(new Vector3(22, -110, 0), hero.motion.velocity);
		Assert.True(PlayerTests.Playing("Hurt_Fall_Left_Loop"));
		// Two more sounds on top of the two from the stomp.
		Assert.Equal(plays + 4, sfx.plays);
		Host.Frame(0.05f);
		// One frame after the hit, the speed falls from about 112.2, the length of (22, -110), to
		// 22, checked to three decimals.
		Assert.Equal(22f, hero.motion.velocity.magnitude, 3);
	}

	[Fact]
	public void AStompedGoombaIsNotHitAgainAndHitsInTheOuchTimeStillCount()
	{
		Start(null);
		Host.Enter(hero.collider, goomba.collider);
		Host.Frame(0.05f);
		// The position one frame after the first stomp; the second contact must leave it
		// unchanged.
		Vector3 after = hero.motion.position;
		// Moving along the Goomba's reaction already: no second bounce.
		Host.Enter(hero.collider, goomba.collider);
		Assert.Equal(after, hero.motion.position);
		PlayerTests.Near(new Vector3(0, 25.3f, 0), hero.motion.velocity);

		// The same four frames as in the first test clear the Goomba away before the enemy is
		// touched.
		Host.Frames(4, 0.05f);
		Host.Enter(hero.collider, enemy.collider);
		// A snapshot of the hurt velocity, so the next assert can show that the second hit added
		// no bounce.
		Vector3 hurt = hero.motion.velocity;
		// A second hit in the 0.4 s ouch time bounces nothing but still costs its hit point: death.
		Host.Enter(hero.collider, enemy.collider);
		Assert.Equal(hurt, hero.motion.velocity);
		// The hero hides within 20 frames (1 s) of the double hit, and it is placed at (1.5, 0,
		// 0), the same spot the kill zone test uses.
		RunUntil(() => hero.hidePlayer, 20, 0.05f);
		PlayerTests.Near(new Vector3(1.5f, 0, 0), hero.transform.position);
		// Back with full hit points: one hit hurts but does not kill.
		RunUntil(() => !hero.hidePlayer, 200, 0.05f);
		Host.Enter(hero.collider, enemy.collider);
		Assert.True(hero.isFreefall);
		// 30 frames (1.5 s) is well past the 20 frames the double hit needed to hide the hero.
		Host.Frames(30, 0.05f);
		Assert.False(hero.hidePlayer);
	}

	[Fact]
	public void TheFirstLifeHasAllItsHitPoints()
	{
		// A bare build without Start: no wall and no Goomba, and the hero is placed with Show
		// instead of being respawned.
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(2, true);
			GameObject b = Make("EnemyB", typeof(BoxCollider));
			b.tag = "Enemy";
			enemy = b.AddComponent<PassiveAggressor>();
			enemy.attackPack = new AttackPack { damage = 1, attackDir = new Vector3(1, 0, 0) };
		});
		Host.Frame(0.05f);
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, enemy.collider);
		// The same 20-frame window in which two hits hid the hero in the test above; a single hit
		// on the first life must not.
		Host.Frames(20, 0.05f);
		Assert.False(hero.hidePlayer);
	}

	[Fact]
	public void ACannonFiresAndAStompOnItCountsOnceWhileItIsDown()
	{
		// Assigned by the delegate while Start runs Host.Build, so it is set before the first
		// contact.
		Cannon cannon = null;
		Start(delegate {
			GameObject go = Make("Cannon", typeof(BoxCollider));
			go.tag = "Attackable";
			go.transform.position = new Vector3(6, 2, 0);
			cannon = go.AddComponent<Cannon>();
			cannon.attackable = go.AddComponent<Attackable>();
			// A STOMP attackable at (6, 2, 0), the same spot as the Goomba that Start also builds.
			cannon.attackable.type = AttackPack.AttackType.STOMP;
			cannon.attackable.reAction = new Vector3(0, 1, 0);
			cannon.data = new CannonPrimitive();
			cannon.data.pauseTimes = new float[] { 0.13f, 100 };
			cannon.data.ballSpeed = 5;
			cannon.tellTime = 0.13f;
			cannon.startTarget = new GameObject("Target").transform;
			cannon.startTarget.position = new Vector3(6, 12, 0);
			cannon.cannonSpawn = new GameObject("Muzzle").transform;
			cannon.cannonSpawn.position = go.transform.position;
			cannon.aimVertical = cannon.aimBase = new GameObject("Aim").transform;
			cannon.vertical = new RotationCursor();
			cannon.horizontal = new RotationCursor();
			cannon.display = go.AddComponent<Animation>();
			cannon.display.AddClip(new AnimationClip("Hit", 1, WrapMode.Once));
			GameObject ball = Make("Ball", typeof(BoxCollider));
			ball.tag = "Enemy";
			cannon.cannonBall = ball.transform;
			cannon.projectileAggressor = ball.AddComponent<PassiveAggressor>();
			cannon.projectileAggressor.attackPack = new AttackPack();
			cannon.projectileDanger = ball.AddComponent<DangerousObstacle>();
			cannon.projectileDanger.attackPack = new AttackPack();
		});
		// The contact both scores the stomp and fires the ball; shot records where the ball stands
		// before any frame runs.
		Host.Enter(hero.collider, cannon.collider);
		Vector3 shot = cannon.cannonBall.position;
		Host.Frame(0.05f);
		Assert.Equal(1, StatisticTracker.player.cannon.item);
		Assert.True(cannon.display.IsPlaying("Hit"));
		// Its ball, fired at the target above, flies on at ballSpeed: a projectile has no speed cap.
		Assert.True(shot.y > 2);
		// One 0.05 s frame at ballSpeed 5 moves the ball 5 × 0.05 = 0.25 straight up.
		PlayerTests.Near(shot + new Vector3(0, 5 * 0.05f, 0), cannon.cannonBall.position);

		// Falling back onto it within its 2 s down time: no bounce, no second count.
		RunUntil(() => hero.motion.velocity.y < 0, 30, 0.05f);
		Vector3 falling = hero.motion.velocity;
		Host.Enter(hero.collider, cannon.collider);
		Host.Frame(0.05f);
		// Because no bounce was applied, the fall only got faster during the frame.
		Assert.True(hero.motion.velocity.y < falling.y);
		Assert.Equal(1, StatisticTracker.player.cannon.item);
	}

	[Fact]
	public void AChaserAboveTheFirstGateTakesItsOwnGatesSwitch()
	{
		Gate[] gates = new Gate[3];
		ChasePatrol chaser = null;
		Host.Build(delegate {
			// BuildBase is called inside Host.Build, as its own summary requires.
			BuildBase(VerticalGating.GateType.DOJO, false);
			for (int i = 0; i < 3; i++)
				gates[i] = Portal(50 * i);
			PatrolScript patrol = Add<PatrolScript>("Chaser");
			// At y 75 the chaser lies between the gate at 50 and the gate at 100; after one frame
			// it holds the off switch of gates[1], the gate at 50.
			patrol.transform.position = new Vector3(5, 75, 0);
			patrol.data = new PatrolScriptPrimitive();
			patrol.patrolPoints = new Transform[0];
			chaser = patrol.gameObject.AddComponent<ChasePatrol>();
			chaser.patrol = patrol;
		});
		Host.Frame(0.05f);
		Assert.Same(gates[1].offswitch, chaser.offSwitch);
	}

	/// <summary>A spawner just above the screen: y 5 with the focus at y 0, 6 high.</summary>
	static SpawnPointInterval Spawner(string name, string type)
	{
		// The spawner stands at (5, 5, 0), which with a 6-high camera focused at y 0 puts it just
		// above the view.
		SpawnPointInterval spawner = Add<SpawnPointInterval>(name);
		spawner.transform.position = new Vector3(5, 5, 0);
		spawner.data = new SpawnPointPrimitive { spawnType = type, setTimeInterval = 100 };
		spawner.pack = new SpawnPack();
		return spawner;
	}

	[Fact]
	public void APropellerBlockedWhileGrippedDropsItsRoosterFromWhereItWas()
	{
		Propeller propeller = null;
		Transform rooster = null;
		Gripable grip = null;
		Effect smoke = null;
		BlockingObstacle blocker = null;
		Start(delegate {
			Add<VerticalFocus>("Focus").cameraHeight = 6;
			smoke = Add<Effect>("Smoke");
			smoke.type = Effect.EffectType.SMOKE;
			smoke.lifeLength = 1;
			smoke.particles = new SubEffectParticle[0];
			smoke.nested = new SubEffectNested[0];
			blocker = Make("Blocker", typeof(BoxCollider)).AddComponent<BlockingObstacle>();

			GameObject r = Make("Rooster", typeof(CarryCase), typeof(Attackable), typeof(Animation));
			// Its folder is off the screen, so its spawn makes no smoke.
			r.transform.parent = new GameObject("Folder").transform;
			r.transform.parent.position = new Vector3(0, 30, 0);
			RoboRooster robo = r.AddComponent<RoboRooster>();
			robo.attackable = r.GetComponent<Attackable>();
			robo.display = r.GetComponent<Animation>();
			robo.display.AddClip(new AnimationClip("Loop", 1, WrapMode.Loop));
			rooster = r.transform;

			GameObject p = Make("Propeller", typeof(BoxCollider), typeof(Attackable), typeof(Animation));
			p.tag = "Attackable";
			// The propeller also sits at (5, 5, 0), on the spawner's spot.
			p.transform.position = new Vector3(5, 5, 0);
			propeller = p.AddComponent<Propeller>();
			propeller.patrol = p.AddComponent<PatrolScript>();
			propeller.patrol.data = new PatrolScriptPrimitive();
			propeller.display = p.GetComponent<Animation>();
			propeller.display.AddClip(new AnimationClip("Propeller_FlyLoop", 1, WrapMode.Loop));
			propeller.carryNode = new GameObject("CarryNode").transform;
			propeller.carryNode.parent = p.transform;
			// The carry node hangs 1 below the propeller, so the rooster is expected at (5, 4, 0).
			propeller.carryNode.localPosition = new Vector3(0, -1, 0);
			// A BOTTOM grip at y 3.5, below the propeller and parented to it, so it rises with the
			// propeller.
			grip = PlayerTests.Wall("Grip", new Vector3(5, 3.5f, 0), GripType.BOTTOM);
			grip.transform.parent = p.transform;
			propeller.grip = grip;
			// Its spawnPoint is the rooster spawner; the second spawner is of type Propeller.
			propeller.spawnPoint = Spawner("RoosterSpawn", "RoboRooster");
			Spawner("PropellerSpawn", "Propeller");
		});
		// Start's single frame is enough for the propeller to be awake and holding the rooster
		// under its carry node.
		Assert.True(propeller.isAwake);
		PlayerTests.Near(new Vector3(5, 4, 0), rooster.position);

		// The hero grips the propeller from below, and it rises with the rooster.
		Host.Frames(4, 0.05f);
		Host.Enter(hero.collider, grip.collider);
		Assert.True(grip.isGrip);
		Host.Frame(0.05f);
		// The raised position at the moment of the block; the smoke must appear exactly there.
		Vector3 carried = rooster.position;
		Assert.True(carried.y > 4);
		Host.Enter(blocker.collider, propeller.collider);
		Host.Frame(0.05f);
		Assert.Equal(carried, smoke.transform.position);
		// Both the rooster and the propeller are parked at (0, -20, 0), as the stomped Goomba is.
		PlayerTests.Near(new Vector3(0, -20, 0), rooster.position);
		PlayerTests.Near(new Vector3(0, -20, 0), propeller.transform.position);
	}

	[Fact]
	public void AKillZoneRespawnsOnlyThePlayer()
	{
		BoxCollider zone = null;
		Start(delegate { zone = Make("KillZone", typeof(BoxCollider), typeof(RespawnTrigger)).GetComponent<BoxCollider>(); });
		// A Goomba entering the zone must leave the hero visible.
		Host.Enter(zone, goomba.collider);
		Assert.False(hero.hidePlayer);
		Host.Enter(zone, hero.collider);
		Assert.True(hero.hidePlayer);
		// The hidden hero is placed at (1.5, 0, 0), the same spot as after a death from hits.
		PlayerTests.Near(new Vector3(1.5f, 0, 0), hero.transform.position);
		RunUntil(() => !hero.hidePlayer, 200, 0.05f);
		// Shown again after the respawn, the hero is not left gripping WallA.
		Assert.False(hero.isGrip);
	}
}
