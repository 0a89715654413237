/*
 * Tests for interval spawners that drop parked falling crates, for the camera trigger zone that
 * wakes and sleeps off-switched objects, and for a broken-crate check that opens a gate until a
 * respawn brings its section back. Each test builds a scene inside Host.Build from the static
 * helpers, then moves time on with Host.Frame or Host.Frames and feeds trigger contacts through
 * Host.Enter and Host.Exit. Crates start at the shared parked point, so a crate still found there
 * has not been dropped, and a crate found at a spawner's position was just spawned by it. Spawners
 * sit at x 5 like the focus, so their heights place them above or on the screen.
 */
using UnityEngine;
using Xunit;

/// <summary>J09 spawning, respawn and off-screen culling.</summary>
public class SpawnTests : Game
{
	/// <summary>
	/// Where every crate waits before use; asserting a crate is still here is how the tests prove
	/// it was never spawned.
	/// </summary>
	static readonly Vector3 parked = new Vector3(20, -20, 0);

	/// <summary>The loop, the effects and the camera focus at y 0, 10 high: y 5 to 20 is just above the screen.</summary>
	static void Focus()
	{
		// zeroFrameStart is set to 0 on the central loop, and the spawner tests count their frames
		// from this setting.
		Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		Add<EffectMarket>("Effects");
		VerticalFocus focus = Add<VerticalFocus>("Focus");
		focus.transform.position = new Vector3(5, 0, 0);
		focus.cameraHeight = 10;
	}

	/// <summary>
	/// A crate built this way carries a Rigidbody and starts parked with a terminal velocity of 10.
	/// </summary>
	static FallingBreakable Crate(string name)
	{
		FallingBreakable crate = Make(name, typeof(Rigidbody), typeof(FallingBreakable)).GetComponent<FallingBreakable>();
		crate.transform.position = parked;
		crate.terminalVelocity = 10;
		return crate;
	}

	/// <summary>
	/// All spawners share x 5 and a 1 s interval and spawn the FallingBreakable type, so each test
	/// only picks the height and the waitForDeath and manualSpawn flags; an empty SpawnPack is
	/// attached as well.
	/// </summary>
	static SpawnPointInterval Spawner(string name, float y, bool waitForDeath, bool manualSpawn)
	{
		SpawnPointInterval spawner = Add<SpawnPointInterval>(name);
		spawner.transform.position = new Vector3(5, y, 0);
		spawner.data = new SpawnPointPrimitive { spawnType = "FallingBreakable", setTimeInterval = 1, waitForDeath = waitForDeath, manualSpawn = manualSpawn };
		spawner.pack = new SpawnPack();
		return spawner;
	}

	/// <summary>
	/// The zone is a trigger carrying an OffSwitchManager; tests switch objects on by entering them
	/// into it and off by exiting them.
	/// </summary>
	static Collider Zone()
	{
		Collider zone = Add<BoxCollider>("CameraZone");
		zone.isTrigger = true;
		zone.gameObject.AddComponent<OffSwitchManager>();
		return zone;
	}

	[Fact]
	public void ASpawnerAboveTheScreenDropsEachParkedCrateInTurnAndTheZoneWakesWhatIsInIt()
	{
		FallingBreakable a = null, b = null;
		SpawnPointInterval spawner = null;
		Collider zone = null;
		RotateOnXLocal rotor = null;
		Host.Build(delegate {
			Focus();
			a = Crate("CrateA");
			b = Crate("CrateB");
			spawner = Spawner("CrateSpawner", 8, false, false);
			zone = Zone();
			GameObject go = Make("Rotor", typeof(BoxCollider), typeof(OffSwitch), typeof(RotateOnXLocal));
			go.tag = "OFF-Check";
			rotor = go.GetComponent<RotateOnXLocal>();
			rotor.offswitch = go.GetComponent<OffSwitch>();
			rotor.rotationSpeed = 1;
		});
		// The drop point is read once here, because later asserts compare crate positions against
		// it.
		Vector3 drop = spawner.transform.position;
		// After one 0.05 s frame neither crate is out yet; two more frames put crate A at the
		// spawner.
		Host.Frame(0.05f);
		Assert.False(a.IsAlive());
		Assert.False(b.IsAlive());
		Host.Frames(2, 0.05f);
		Assert.True(a.IsAlive());
		Assert.Equal(drop, a.transform.position);
		Assert.Equal(parked, b.transform.position);
		// lastSpawnedID counts drops in order, so it is 0 for A and later 1 for B.
		Assert.Equal(0, spawner.lastSpawnedID);
		// Eighteen more frames still leave B parked and the next one drops it, which spaces the
		// two drops by about the 1 s interval (20 frames of 0.05 s).
		Host.Frames(18, 0.05f);
		Assert.Equal(parked, b.transform.position);
		Host.Frame(0.05f);
		Assert.Equal(drop, b.transform.position);
		Assert.Equal(1, spawner.lastSpawnedID);
		// Both are out: the spawner has nothing left to drop.
		Host.Frames(40, 0.05f);
		Assert.True(a.IsAlive() && b.IsAlive());
		Assert.Equal(drop, a.transform.position);

		// The rotor has not entered the zone yet, so its rotation must hold still across ten
		// frames.
		Quaternion still = rotor.transform.rotation;
		Host.Frames(10, 0.05f);
		Assert.Equal(still, rotor.transform.rotation);
		Host.Enter(zone, rotor.collider);
		Host.Frames(10, 0.05f);
		Assert.True(rotor.isAwake);
		Assert.NotEqual(still, rotor.transform.rotation);
		// One frame after leaving the zone, the rotation is sampled again, and it must then stay
		// fixed because the rotor is asleep.
		Host.Exit(zone, rotor.collider);
		Host.Frame(0.05f);
		still = rotor.transform.rotation;
		Host.Frames(10, 0.05f);
		Assert.False(rotor.isAwake);
		Assert.Equal(still, rotor.transform.rotation);
	}

	[Fact]
	public void ASpawnerTheZoneSwitchesOffDropsNothing()
	{
		FallingBreakable a = null, b = null;
		SpawnPointInterval spawner = null;
		Collider zone = null;
		Host.Build(delegate {
			Focus();
			a = Crate("CrateA");
			b = Crate("CrateB");
			spawner = Spawner("Switched", 8, false, false);
			// The spawner carries its own collider, OffSwitch and OFF-Check tag, so the zone
			// controls whether it runs; 30 frames (1.5 s, longer than the interval) outside the
			// zone drop nothing.
			spawner.gameObject.AddComponent<BoxCollider>();
			spawner.gameObject.AddComponent<OffSwitch>();
			spawner.tag = "OFF-Check";
			zone = Zone();
		});
		Host.Frames(30, 0.05f);
		Assert.Equal(parked, a.transform.position);

		Host.Enter(zone, spawner.collider);
		// Inside the zone the first drop must come within 10 frames; after the exit, 30 more
		// frames must leave B parked.
		RunUntil(() => a.transform.position == spawner.transform.position, 10, 0.05f);
		Host.Exit(zone, spawner.collider);
		Host.Frames(30, 0.05f);
		Assert.Equal(parked, b.transform.position);
	}

	[Fact]
	public void ASpawnerOnScreenNeverDropsAWaitingOneWaitsForItsCrateAndAManualOneOnlyOnDemand()
	{
		FallingBreakable a = null, b = null;
		SpawnPointInterval waiting = null, manual = null;
		Host.Build(delegate {
			Focus();
			a = Crate("CrateA");
			b = Crate("CrateB");
			// At y 2 this spawner is on the screen and never drops; Waiting at y 8 drops once and
			// then holds; Manual at y 12 only spawns when asked.
			Spawner("OnScreen", 2, false, false);
			waiting = Spawner("Waiting", 8, true, false);
			manual = Spawner("Manual", 12, false, true);
		});
		// Sixty frames make three seconds, three times the interval, yet only the waiting spawner
		// has dropped anything, and it is the first crate.
		Host.Frames(60, 0.05f);
		Assert.Equal(waiting.transform.position, a.transform.position);
		Assert.Equal(parked, b.transform.position);

		// Once its crate falls under the screen, the waiting spawner drops it again.
		a.rigidbody.position = new Vector3(5, -10, 0);
		Host.Frame(0.05f);
		Assert.Equal(waiting.transform.position, a.transform.position);
		Assert.Equal(parked, b.transform.position);

		// ManualSpawn hands out the one crate left, B, and then has nothing, so it returns null.
		Assert.Equal(b.transform, manual.ManualSpawn());
		Assert.Equal(manual.transform.position, b.transform.position);
		Assert.Null(manual.ManualSpawn());
	}

	[Fact]
	public void WhenEveryWatchedCrateIsBrokenTheGateOpensAndARespawnRestoresTheSection()
	{
		Destructable a = null, b = null;
		DangerousObstacle saw = null;
		ActiveCheckTrigger check = null;
		Gate gate = null;
		Collider zone = null, coin = null, prop = null;
		Host.Build(delegate {
			// Destructable crates with a damage limit of 2 each break from a single contact with
			// the saw, whose attack deals 2.
			BuildBase(VerticalGating.GateType.DOJO, false);
			Focus();
			Add<AttackBroker>("Attacks");
			Add<DebrisMarket>("Debris");
			Add<DebrisBurst>("Burst").burstMeshes = new Transform[0];
			gate = Make("Gate", typeof(BoxCollider), typeof(OffSwitch), typeof(Gate)).GetComponent<Gate>();
			gate.leftGate = new GameObject("Left").transform;
			gate.rightGate = new GameObject("Right").transform;
			gate.offswitch = gate.GetComponent<OffSwitch>();
			gate.magnets = new Collider[0];
			gate.meshSwaps = new MeshSwap[0];
			// remoteOnly leaves the gate to be opened by the check; its SpawnPoint is the one the
			// respawn uses below.
			gate.remoteOnly = true;
			gate.spawnPoint = Add<SpawnPoint>("Spawn");
			a = Breakable("CrateA", 3);
			b = Breakable("CrateB", 4);
			// Only B resets its position on reactivation, so after the respawn it is back at y 4
			// even though it was moved to y 6 before being broken.
			b.GetComponent<ReActivateMe>().doesResetPosition = true;
			saw = Add<DangerousObstacle>("Saw");
			saw.attackPack = new AttackPack { attackType = AttackPack.AttackType.OBSTACLE, damage = 2 };
			saw.gameObject.AddComponent<BoxCollider>();
			check = Add<ActiveCheckTrigger>("Check");
			check.activeCheck = new[] { a.GetComponent<ReActivateMe>(), b.GetComponent<ReActivateMe>() };
			check.recieverObject = gate;
			PlayerStandIn().gameObject.AddComponent<BoxCollider>().tag = "Player";
			zone = Zone();
			coin = Make("Coin", typeof(BoxCollider), typeof(OffSwitch)).collider;
			coin.tag = "Coin";
			prop = Make("Prop", typeof(BoxCollider), typeof(OffSwitch)).collider;
		});
		Host.Frame(0.05f);
		Host.Enter(saw.collider, a.collider);
		Host.Frame(0.05f);
		// One broken crate is not enough: the gate opens only once both crates watched by the
		// check are off, and the check then sleeps.
		Assert.False(a.IsOn());
		Assert.False(gate.isOpen());
		b.transform.position = new Vector3(5, 6, 0);
		Host.Enter(saw.collider, b.collider);
		Host.Frame(0.05f);
		Assert.False(b.IsOn());
		Assert.True(gate.isOpen());
		Assert.False(check.isAwake);

		// The player respawns at the gate: its section comes back one object a frame.
		gate.spawnPoint.Respawn();
		Host.Frames(2, 0.05f);
		Assert.True(a.IsOn() && a.collider.enabled && a.renderer.enabled);
		Assert.True(b.IsOn());
		Assert.Equal(new Vector3(5, 4, 0), b.transform.position);
		// The check wakes again ten frames after the section has come back.
		Host.Frames(10, 0.05f);
		Assert.True(check.isAwake);

		// Only enemies, coins and OFF-Check colliders are switched by the camera zone.
		Host.Enter(zone, coin);
		Host.Enter(zone, prop);
		// Entering the zone sets coin's OFF to false, while the untagged prop keeps OFF set to
		// true.
		Assert.False(coin.GetComponent<OffSwitch>().OFF);
		Assert.True(prop.GetComponent<OffSwitch>().OFF);
	}

	[Fact]
	public void AForcedSpawnSkipsTheSlotOfACrateThatBlocksSpawning()
	{
		FallingBreakable free = null;
		SpawnPointInterval spawner = null;
		Host.Build(delegate {
			Focus();
			// The blocked crate holds the first slot; ForceSpawn passes over it and returns the
			// free crate, and a second call finds no slot left to force.
			Crate("Blocked").spawnBlock = true;
			free = Crate("Free");
			spawner = Spawner("Force", 8, false, true);
		});
		Host.Frame(0.05f);
		Assert.Equal(free.transform, spawner.ForceSpawn());
		// The free crate is out; the blocked crate's slot is empty, so nothing is left to force.
		Assert.Null(spawner.ForceSpawn());
	}

	/// <summary>
	/// Crates tagged Attackable, with a damage limit of 2, placed at x 5 and the given height.
	/// </summary>
	static Destructable Breakable(string name, float y)
	{
		GameObject go = Make(name, typeof(BoxCollider), typeof(MeshRenderer), typeof(Attackable), typeof(ReActivateMe), typeof(Destructable));
		go.tag = "Attackable";
		go.transform.position = new Vector3(5, y, 0);
		go.GetComponent<Destructable>().damageLimit = 2;
		return go.GetComponent<Destructable>();
	}
}
