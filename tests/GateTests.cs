using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = Gate.GateState;

/// <summary>J10 gates and level progression.</summary>
public class GateTests : Game
{
	NinjaController hero;
	StatHelperComplete card;
	Gate[] gates = new Gate[3];
	Gripable[] doors = new Gripable[3];

	/// <summary>The J06 set, gate card, music, gates G0-G2 at y 0, 10, 20, `more`; frame 1; a gated Tanuki Forest run.</summary>
	void Level(System.Action more)
	{
		Host.Build(delegate {
			hero = PlayerTests.BuildPlayerSet(1, true);
			card = Add<StatHelperComplete>("Card");
			card.elapsedComplete = Make("Elapsed", typeof(MeshRenderer)).AddComponent<TextMesh>();
			card.coinsComplete = Make("Coins", typeof(MeshRenderer)).AddComponent<TextMesh>();
			card.gateName = Add<TextMesh>("GateName");
			card.myBroker = Make("Broker", typeof(Camera)).AddComponent<InterfaceBroker>();
			card.stars = new Renderer[] { Add<MeshRenderer>("Star1"), Add<MeshRenderer>("Star2"), Add<MeshRenderer>("Star3") };
			card.reset = Add<MeshRenderer>("Reset");
			card.bonusRenderer = new Renderer[0];
			card.off = new Material(Shader.Find("off"));
			card.gateCompleteEvent = Add<RomperEvent>("GateEvent");
			card.gateCompleteEvent.lifeLength = 1;
			card.gateCompleteEvent.repeatable = true;
			SoundTrack music = Add<SoundTrack>("Music");
			music.loops = new StartLoop[0];
			Add<SoundTrackProgression>("Progression").mySoundtrack = music;
			for (int i = 0; i < 3; i++)
				gates[i] = Gate("G" + i, 10 * i, out doors[i]);
			if (more != null)
				more();
		});
		Host.Frame(0.05f);
		StatisticTracker.currentLevel = 4;
		StatisticTracker.levelType = StatisticTracker.LevelType.GATED;
		StatisticTracker.player.level.item = 4;
	}

	/// <summary>A gate: a trigger with doors to grip, an off switch and a spawn point.</summary>
	static Gate Gate(string name, float y, out Gripable left)
	{
		Gate gate = Make(name, typeof(BoxCollider), typeof(OffSwitch)).AddComponent<Gate>();
		gate.transform.position = new Vector3(0, y, 0);
		left = Door(gate, -2, GripType.LEFT);
		gate.leftGate = left.transform;
		gate.rightGate = Door(gate, 2, GripType.RIGHT).transform;
		gate.offswitch = gate.GetComponent<OffSwitch>();
		gate.spawnPoint = Add<SpawnPoint>(name + "Spawn");
		gate.spawnPoint.transform.parent = gate.transform;
		gate.magnets = new Collider[0];
		gate.meshSwaps = new MeshSwap[0];
		return gate;
	}

	static Gripable Door(Gate gate, float x, GripType side)
	{
		Gripable door = PlayerTests.Wall(gate.name + side, gate.transform.position + new Vector3(x, 0, 0), side);
		door.transform.parent = gate.transform;
		return door;
	}

	/// <summary>The hero, shown at gate i's left door, takes it; 1 s for the gate to complete.</summary>
	void TakeDoor(int i)
	{
		hero.Show(doors[i].transform.position);
		Host.Enter(hero.collider, doors[i].collider);
		Host.Frames(20, 0.05f);
	}

	/// <summary>A drag launches the hero straight up off its wall, and it passes G2.</summary>
	void JumpThroughG2()
	{
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(100, 480));
		RunUntil(() => hero.transform.position.y > 20, 20, 0.05f);
		Host.Enter(gates[2].collider, hero.collider);
	}

	[Fact]
	public void TwoGatesCloseOnAGripAndAPassAndSaveTheirStarsAndProgress()
	{
		// Saved: 3 stars at every temple gate and at forest gates 2-12.
		for (int g = 0; g < 13; g++)
		{
			PlayerPrefs.SetInt("GateRecord-stars-0-" + g, 3);
			PlayerPrefs.SetInt("GateRecord-stars-1-" + g, g < 2 ? 0 : 3);
		}
		Level(null);
		List<bool> gameOn = new List<bool>();
		Messenger<bool>.AddListener("game:on", delegate(bool on) { gameOn.Add(on); });
		int balance = VirtualBank.balance.item;
		Host.Frames(10, 0.05f);
		Assert.Equal("** ****", Menu());

		// G1: the hero takes its locked door; it closes 0.5 s, locks 0.15 s, then completes gate 0.
		hero.Show(doors[1].transform.position);
		Host.Enter(hero.collider, doors[1].collider);
		Assert.True(hero.isGrip && doors[1].isLocked);
		Host.Frame(0.05f);
		Assert.Equal(State.CLOSING, gates[1].myState);
		Host.Frames(10, 0.05f);
		Assert.Equal(State.LOCKED, gates[1].myState);
		Assert.Equal("", card.gateName.text);
		Host.Frames(4, 0.05f);
		Assert.Equal(State.CLOSED, gates[1].myState);
		Assert.False(doors[1].isLocked);
		Assert.Equal("Tanuki Forest - 1", card.gateName.text);
		Assert.Equal("0/0", card.coinsComplete.text);
		Assert.True(card.gateCompleteEvent.life.isRunning);
		Assert.Same(gates[1].spawnPoint, hero.spawnPoint);
		Assert.Equal(3, PlayerPrefs.GetInt("GateRecord-stars-1-0"));
		Assert.Equal(3, VirtualBank.balance.item - balance);
		Assert.Equal(0, PlayerPrefs.GetInt("Player-gate"));
		Assert.Equal(new[] { false }, gameOn);

		// Up off the unlocked door: the clock runs; passing G2 brakes the hero and completes gate 1.
		JumpThroughG2();
		Assert.Equal(new Vector3(0, 6, 0), hero.motion.velocity);
		Host.Frames(15, 0.05f);
		Assert.Equal(State.CLOSED, gates[2].myState);
		Assert.Equal("Tanuki Forest - 2", card.gateName.text);
		Assert.Equal("0:01.1", card.elapsedComplete.text);
		Assert.Equal(3, PlayerPrefs.GetInt("GateRecord-stars-1-1"));
		Assert.Equal(1.1f, PlayerPrefs.GetFloat("GateRecord-time-1-1"), 3);
		Assert.Equal(6, VirtualBank.balance.item - balance);
		Assert.Equal(1, PlayerPrefs.GetInt("Player-gate"));
		Assert.Same(gates[2].spawnPoint, hero.spawnPoint);
		Assert.Equal(new[] { false, true, false }, gameOn);

		// The forest's grade is floored (33/13 was "**"); the aggregate scales the grades by 5/3
		// and divides by the unlocked levels, so the locked ship adds 0.
		Assert.Equal("*** *****", Menu());
	}

	[Fact]
	public void AClosedGateAnotherColliderOrAGateThatSavesNothingLeaveTheRecordAlone()
	{
		Level(delegate { gates[2].savePoint = false; });
		Host.Frames(10, 0.05f);
		Host.Enter(gates[1].collider, Add<BoxCollider>("Crate"));
		Assert.Equal(State.OPEN, gates[1].myState);
		TakeDoor(1);

		// G2 is no save point: no brake, and once closed no record or spawn.
		JumpThroughG2();
		Assert.NotEqual(new Vector3(0, 6, 0), hero.motion.velocity);
		Host.Frames(15, 0.05f);
		Assert.Equal(State.CLOSED, gates[2].myState);
		Assert.Equal(0, PlayerPrefs.GetInt("GateRecord-stars-1-1"));
		Assert.Same(gates[1].spawnPoint, hero.spawnPoint);

		// Falling back through the closed G1: ignored (src/Gate.cs:411), no brake.
		Host.Enter(gates[1].collider, hero.collider);
		Assert.NotEqual(new Vector3(0, 6, 0), hero.motion.velocity);
	}

	[Fact]
	public void SavedRecordsChangeOnlyForMoreStarsAndARevisitMovesNoProgress()
	{
		// Saved: gate 0 1 star, gate 1 3 stars in 4 s; progress is on a later level.
		PlayerPrefs.SetInt("GateRecord-stars-1-0", 1);
		PlayerPrefs.SetInt("GateRecord-stars-1-1", 3);
		PlayerPrefs.SetFloat("GateRecord-time-1-1", 4);
		Gripable wallA = null, wallB = null;
		Level(delegate {
			wallA = PlayerTests.Wall("WallA", new Vector3(1, 5, 0), GripType.LEFT);
			wallB = PlayerTests.Wall("WallB", new Vector3(5.5f, 8.4f, 0), GripType.RIGHT);
		});
		StatisticTracker.levelType = StatisticTracker.LevelType.REVISIT;
		StatisticTracker.player.level.item = 6;
		int balance = VirtualBank.balance.item;

		// A jump from wall to wall starts the clock; the hero hangs on for a minute.
		hero.Show(new Vector3(1.5f, 5, 0));
		Host.Enter(hero.collider, wallA.collider);
		PlayerTests.Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Frames(3, 0.05f);
		Host.Enter(hero.collider, wallB.collider);
		Host.Frames(120, 0.5f);

		// Gate 0 in over a minute: over par, so 2 stars (the whole time counts), more than saved.
		TakeDoor(1);
		Assert.Equal("1:00.8", card.elapsedComplete.text);
		Assert.Equal(2, PlayerPrefs.GetInt("GateRecord-stars-1-0"));
		Assert.Equal(60.85f, PlayerPrefs.GetFloat("GateRecord-time-1-0"), 3);
		Assert.Same(card.off, card.elapsedComplete.renderer.sharedMaterial);

		// Gate 1 at once: 3 stars as saved, so no new record and no second bonus.
		TakeDoor(2);
		Assert.Equal("Tanuki Forest - 2", card.gateName.text);
		Assert.Equal(4f, PlayerPrefs.GetFloat("GateRecord-time-1-1"));
		Assert.Equal(balance, VirtualBank.balance.item);
		Assert.Equal(0, StatisticTracker.player.gate.item);
		Assert.Equal(StatisticTracker.LevelType.REVISIT, StatisticTracker.levelType);
	}

	[Fact]
	public void ALoadAtAGateWithoutASpawnPointRespawnsTheHeroAtItsOwnSpawn()
	{
		Level(delegate { gates[0].spawnPoint = null; });
		SpawnPoint own = hero.spawnPoint;
		StatisticTracker.levelType = StatisticTracker.LevelType.REVISIT;
		StatisticTracker.currentGateIdx = 0;
		Messenger.Invoke("loading:end");
		Assert.Same(own, hero.spawnPoint);
		Assert.Equal(State.CLOSING, gates[0].myState);
	}

	[Fact]
	public void ATimeTrialEndGateWithoutASpawnPointStillEndsTheTrial()
	{
		Gate end = null;
		StatHelperTimeTrails card = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.SHIP, false);
			Add<AudioMarket>("Audio");
			end = Portal(10);
			EndTrial(end);
			end.spawnPoint = null;
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			shared.rewards = Add<RewardsManager>("Rewards");
			shared.rewards.timeTrialGoals = new int[8];
			shared.rewards.newHighScore = Add<MeshRenderer>("NewHighScore");
			Add<VirtualProductManager>("Products").virtualProducts = new TextAsset("A,1,A,A,0,-");
			card = Add<StatHelperTimeTrails>("Card");
			card.elapsedComplete = card.gateName = card.elapsedBest = card.goal = card.goalName = Add<TextMesh>("Text");
			card.timeTrailEvent = Add<RomperEvent>("CardEvent");
			PlayerStandIn();
		});
		Host.Frame(0.05f);
		StatisticTracker.levelType = StatisticTracker.LevelType.TIMETRAIL;
		BoxCollider runner = Add<BoxCollider>("Runner");
		runner.tag = "Player";
		Host.Enter(end.portalCollider, runner);
		Assert.True(card.timeTrailEvent.life.isRunning);
		Assert.True(end.leftGate.GetComponent<Gripable>().isLocked);
	}

	[Fact]
	public void ARemoteOnlyPortalWithoutGripsThatARespawnClosedOpensAgainAtItsSwitch()
	{
		Gate[] portals = new Gate[3];
		Collider remote = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			for (int i = 0; i < 3; i++)
				portals[i] = Portal(10 * i);
			portals[1].remoteOnly = true;
			remote = Make("Switch", typeof(BoxCollider), typeof(RemoteTrigger)).collider;
			remote.GetComponent<RemoteTrigger>().recieverObject = portals[1];
			PlayerStandIn();
		});
		Host.Frame(0.05f);
		BoxCollider runner = Add<BoxCollider>("Runner");
		runner.tag = "Player";
		Host.Enter(remote, runner);
		Assert.True(portals[1].isOpen());

		// A respawn at the gate below resets the portal above it: it closes.
		portals[0].spawnPoint.Respawn();
		Host.Frames(20, 0.05f);
		Assert.Equal(State.CLOSED, portals[1].myState);
		Host.Enter(remote, runner);
		Assert.True(portals[1].isOpen());
	}

	/// <summary>A menu's LevelCompletion (forest) and LevelCompletionAgg (temple, forest, ship).</summary>
	static string Menu()
	{
		LevelCompletion level = null;
		LevelCompletionAgg agg = null;
		Host.Build(delegate {
			level = Make("Forest", typeof(TextMesh)).AddComponent<LevelCompletion>();
			level.starText = level.GetComponent<TextMesh>();
			level.level = 1;
			agg = Make("All", typeof(TextMesh)).AddComponent<LevelCompletionAgg>();
			agg.starText = agg.GetComponent<TextMesh>();
			agg.levels = new[] { 0, 1, 2 };
		});
		Host.Frame(0.05f);
		return level.starText.text + " " + agg.starText.text;
	}

	[Fact]
	public void AnUnlockBlockHoldsTheGripsWhileItsPreviewRuns()
	{
		RomperEvent unlock = null;
		GatePreview preview = null;
		Level(delegate {
			unlock = Add<RomperEvent>("Unlock");
			unlock.lifeLength = 1;
			gates[1].unlockBlock = unlock;
			gates[1].tutorialIndex = 2;
			preview = Add<GatePreview>("Preview");
			preview.myEvent = unlock;
			preview.start = new GameObject("From").transform;
			preview.start.position = new Vector3(0, 30, 0);
			preview.stop = gates[1].transform;
			preview.lookAt = new GameObject("LookAt").transform;
		});
		Host.Frames(10, 0.05f);
		TakeDoor(1);
		Assert.Equal(State.CLOSED, gates[1].myState);
		Assert.True(doors[1].isLocked);
		Assert.False(unlock.life.isRunning);

		// Held 0.6 s, the closed gate spawns its unlock block (setting the tutorial's index); the
		// preview takes the camera and moves its look point from start to stop as the block runs.
		Host.Frames(8, 0.05f);
		Assert.True(unlock.life.isRunning);
		Assert.Equal(preview.stop.position, unlock.transform.position);
		Assert.Equal(2, Tutorial.index);
		Host.Frames(10, 0.05f);
		Assert.Same(preview.lookAt, ((CameraScrolling)SharedInfo.cameraScrolling).lookAtTransform);
		Assert.InRange(preview.lookAt.position.y, 10.5f, 29.5f);
		Assert.True(doors[1].isLocked);

		// The block ends: the look point rests at stop and the grips unlock.
		Host.Frames(10, 0.05f);
		Assert.Equal(preview.stop.position, preview.lookAt.position);
		Assert.False(doors[1].isLocked);
	}
}
