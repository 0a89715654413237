/*
 * Builds a bat-rider boss zone with two conveyor belts, a gate, health pips and sound effects,
 * then checks its state sequence, hit rules, belt drops and restart. Fight builds the scene with a
 * chosen starting health, keeps the latest "loading:begin" number in load and runs one frame.
 * Enter starts the fight by moving the hero into the zone's trigger. Blast sets the single blast
 * hazard to a given attack type, lands it on the rider and runs one frame. Check asserts state and
 * health together, and Pips and Plays read the HUD and the sound counts.
 */
using UnityEngine;
using Xunit;
using State = BossFightZone.BossState;
using Hit = AttackPack.AttackType;

/// <summary>J28 boss fight: zone (belts).</summary>
public class BossZoneTests : Game
{
	/// <summary>
	/// Every frame lasts 0.03 s, so 33 frames is about one second and 150 frames is 4.5 s.
	/// </summary>
	const float dt = 0.03f;
	BossFightZone boss;
	NinjaController hero;
	DangerousObstacle blast;
	Gate gate;
	/// <summary>
	/// -1 until a level load is broadcast; after that it holds only the latest number, 5 in these
	/// tests.
	/// </summary>
	int load = -1;

	/// <summary>The zone at (5,100,0) as jobs.md sets it, with one bomb (the pre-start frame reads bomb 0); frame 1.</summary>
	void Fight(int hitPoints)
	{
		Host.Build(delegate {
			BuildFader();
			hero = PlayerTests.BuildPlayerSet(1, true);
			Add<VerticalFocus>("Focus").cameraHeight = 10;
			Add<DebrisMarket>("Debris");
			Fx<Debris>("Deb", 0.6f);
			Add<DebrisBurst>("Burst").burstMeshes = new Transform[0];
			gate = Make("Gate", typeof(BoxCollider), typeof(OffSwitch), typeof(Gate)).GetComponent<Gate>();
			gate.offswitch = gate.GetComponent<OffSwitch>();
			gate.leftGate = PlayerTests.Wall("DoorL", new Vector3(4, 95, 0), GripType.LEFT).transform;
			gate.rightGate = PlayerTests.Wall("DoorR", new Vector3(6, 95, 0), GripType.RIGHT).transform;
			gate.meshSwaps = new MeshSwap[0];
			gate.magnets = new Collider[0];
			StatHelperDisplay hud = Add<StatHelperDisplay>("Hud");
			hud.elapsedDisplay = Make("Time", typeof(MeshRenderer)).AddComponent<TextMesh>();
			hud.starDisplay = Add<TextMesh>("Stars");
			PauseSlider slider = hud.pauseSlider = Add<PauseSlider>("Slider");
			slider.pauseIcon = slider.menuIcon = Add<MeshRenderer>("Icon");
			slider.menu = Add<PauseMenuBasic>("Menu");
			((PauseMenuBasic)slider.menu).rootObject = new GameObject("PauseRoot");
			StatHelperComplete card = Add<StatHelperComplete>("Card");
			card.elapsedComplete = card.coinsComplete = hud.elapsedDisplay;
			card.myBroker = Make("Broker", typeof(Camera)).AddComponent<InterfaceBroker>();

			// The zone is a trigger box at (5, 100, 0), and the hero entering it is what starts
			// the fight.
			GameObject zone = Make("Zone", typeof(BoxCollider));
			zone.transform.position = new Vector3(5, 100, 0);
			zone.collider.isTrigger = true;
			BossFightZone b = boss = zone.AddComponent<BossFightZone>();
			b.mainCameraTransform = At("Eye", null, new Vector3(5, 100, -18));
			b.perch = At("Perch", null, new Vector3(8, 105, 0));
			b.effectSpawn = b.perch;
			// Bat and saddle are one transform, a child of the zone at y 110. After a restart the
			// rider's parent must be this transform again.
			b.batTransform = b.saddleTransform = At("Bat", zone.transform, new Vector3(5, 110, 0));
			b.patrol = b.batTransform.gameObject.AddComponent<PatrolScript>();
			b.patrol.data = new PatrolScriptPrimitive();
			b.patrol.patrolPoints = new Transform[0];
			// One patrol route holding one point, two units above the bat.
			b.patrols = new[] { new TransformArray { array = new[] { At("P0", null, new Vector3(5, 112, 0)) } } };
			b.bat = Clips(b.batTransform.gameObject, "Entrance_Landing", "Flap_Centre_Loop", "Flap_Hit_Left", "Flap_Hit_Right",
				"Perch_Landing", "Perch_Idle", "Perch_Yell_Loop", "Perch_Dangle_Drop", "Fly_Up_Centre");
			GameObject rider = Make("Rider", typeof(BoxCollider));
			rider.tag = "Attackable";
			b.riderTransform = rider.transform;
			b.riderAttack = rider.AddComponent<Attackable>();
			b.riderRenderer = new GameObject("RiderMesh");
			b.rider = Clips(rider, "Taunt_A", "Falling_A", "Taunt_B");
			// Taunt and beating share one RandomAnimation with a single once-only clip.
			b.riderTaunt = b.riderBeating = new RandomAnimation { clips = new[] { new AnimationClip("Taunt_B", 1, WrapMode.Once) } };
			b.audioFX = Add<AudioBasket>("BossAudio");
			b.audioFX.effects = new AudioEffect[4];
			for (int i = 0; i < 4; i++)
			{
				AudioEffect sfx = b.audioFX.effects[i] = Make("BossSfx" + i, typeof(AudioSource)).AddComponent<AudioEffect>();
				sfx.mySource = sfx.GetComponent<AudioSource>();
				sfx.mySource.clip = new AudioClip("Boss" + i, 0.5f);
			}
			b.gate = gate;
			b.uvUpdate = Add<UVUpdate>("UV");
			b.uvUpdate.AllAtOnce = true;
			b.uvUpdate.uvMaterials = new[] { new UVUpdateMat { mat = new Material(Shader.Find("Belt")) } };
			b.uvUpdate.shiners = new ShineMat[0];
			b.uvUpdate.shineMat = new Material[0];
			// Left-grip belt at x 1 and right-grip belt at x 9. Once the fight runs, the first
			// moves up and the second down.
			b.belts = new[] { Belt("Belt0", 1, GripType.LEFT), Belt("Belt1", 9, GripType.RIGHT) };
			b.objectBelts = new[] { Tread(), Tread() };
			b.saws = new PatrolScript[0];
			b.magnets = new[] { new GameObject("Magnet") };
			b.bomb = new[] { Make("Bomb", typeof(Rigidbody), typeof(Attackable), typeof(FallingBreakable)).transform };
			b.bombSpawn = new SpawnPointInterval[0];
			b.destroy = new Destructable[0];
			b.deathEffect = Fx<Effect>("Death", 0.3f);
			// A TNT block at (5, 104, 0). After the first hit on the rider the first test finds it
			// at (20, -20, 0).
			FallingBreakable tnt = Make("TNT", typeof(Rigidbody), typeof(Attackable)).AddComponent<FallingBreakable>();
			tnt.transform.position = new Vector3(5, 104, 0);
			tnt.spawnBlock = true;
			b.tnt = new CUMonoBehaviour[] { tnt };
			b.spawn = Add<SpawnPointInterval>("TntSpawn");
			b.spawn.data = new SpawnPointPrimitive { spawnType = "FallingBreakable", manualSpawn = true };
			b.spawn.pack = new SpawnPack();
			b.bossHealth = Add<BossFightHealth>("BossHealth");
			// The first test shows health 0 lighting two pips and -1 lighting three.
			b.bossHealth.hitPoints = hitPoints;
			b.bossHealth.bossHUD = new GameObject("BossHUD");
			b.bossHealth.bossHUD.active = false;
			b.bossHealth.hitPointsDisplay = new[] { new GameObject("Pip0"), new GameObject("Pip1"), new GameObject("Pip2") };
			b.noticeObject = new GameObject("Notice");

			// One hazard at (2, 110, 0) with 2 damage. Blast rewrites its type before each use, so
			// the last type set stays in place.
			blast = Make("Blast", typeof(BoxCollider)).AddComponent<DangerousObstacle>();
			blast.transform.position = new Vector3(2, 110, 0);
			blast.attackPack = new AttackPack { attackType = Hit.AREA, damage = 2 };
		});
		Messenger<int>.AddListener("loading:begin", delegate(int n) { load = n; });
		Host.Frame(dt);
	}

	static T Fx<T>(string name, float life) where T : Effect
	{
		// An Effect with the given lifetime and no particles or nested effects.
		T fx = Add<T>(name);
		fx.lifeLength = life;
		fx.particles = new SubEffectParticle[0];
		fx.nested = new SubEffectNested[0];
		return fx;
	}

	static Transform At(string name, Transform parent, Vector3 position)
	{
		Transform t = new GameObject(name).transform;
		// The parent is set before the position, so position is in world space whatever the
		// parent.
		t.parent = parent;
		t.position = position;
		return t;
	}

	/// <summary>One-second clips; *_Loop and *_Idle loop.</summary>
	static Animation Clips(GameObject go, params string[] names)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string name in names)
			anim.AddClip(new AnimationClip(name, 1, name.EndsWith("_Loop") || name.EndsWith("_Idle") ? WrapMode.Loop : WrapMode.Once));
		return anim;
	}

	static NewConveyerBelt Belt(string name, float x, GripType side)
	{
		// The belt is a wall grip at (x, 100, 0). dropDistance 2 is how far its hold rises before
		// the third test sees the hero dropped.
		Gripable grip = PlayerTests.Wall(name, new Vector3(x, 100, 0), side);
		NewConveyerBelt belt = grip.gameObject.AddComponent<NewConveyerBelt>();
		belt.grip = grip;
		belt.gripHold = grip.gripHold;
		belt.dropDistance = 2;
		return belt;
	}

	static ConveyerBelt Tread()
	{
		ConveyerBelt tread = Add<ConveyerBelt>("Tread");
		// Two targets one unit apart, with one tread object and no objects to reactivate.
		tread.targets = new[] { At("T0", null, Vector3.zero), At("T1", null, Vector3.up) };
		tread.tredObject = new[] { new GameObject("Tred") };
		tread.objectActivation = new ReActivateMe[0];
		tread.data = new ConveyerBeltPrimitive();
		return tread;
	}

	void Enter()
	{
		// The zone's collider meets the hero's; the first test sees hasStarted, the HUD and the
		// entrance clip right after.
		Host.Enter(boss.collider, hero.collider);
	}

	void Blast(Hit type)
	{
		// Contact and a frame come together, so each call also moves time on by dt, which counts
		// toward the hit cooldown.
		blast.attackPack.attackType = type;
		Host.Enter(blast.collider, boss.riderAttack.collider);
		Host.Frame(dt);
	}

	int Pips()
	{
		// The number of active pip objects, whatever their order.
		return System.Array.FindAll(boss.bossHealth.hitPointsDisplay, p => p.active).Length;
	}

	int Plays(int idx)
	{
		// How many times that effect's source has played. Index 1 sounds on a counted hit, 0 at
		// the centre attack and 2 on death.
		return boss.audioFX.effects[idx].mySource.plays;
	}

	void Check(State state, int hitPoints)
	{
		Assert.Equal(state, boss.state);
		Assert.Equal(hitPoints, boss.bossHealth.hitPoints);
	}

	[Fact]
	public void TwoBlastsBeatTheBatRiderAndLoadLevelFive()
	{
		Fight(0);
		Enter();
		Assert.True(boss.hasStarted && SoundTrackProgression.neverStuck && boss.bossHealth.bossHUD.active);
		Assert.True(boss.bat.IsPlaying("Entrance_Landing"));
		Assert.Equal(2, Pips());
		// After 27 frames the gate is closing, the left belt moves up at 1 and the right belt down
		// at 1.
		Host.Frames(27, dt);
		Assert.Equal(Gate.GateState.CLOSING, gate.myState);
		Assert.Equal(new Vector3(0, 1, 0), boss.belts[0].move);
		Assert.Equal(new Vector3(0, -1, 0), boss.belts[1].move);
		// The landing clip ends in frame 34, then the 1 s wait: BACK_FLY in frame 68.
		Host.Frames(40, dt);
		Check(State.ENTER, 0);
		Host.Frame(dt);
		Check(State.BACK_FLY, 0);
		Assert.True(boss.rider.IsPlaying("Taunt_A"));

		// The first AREA blast in BACK_FLY takes health from 0 to -1, lights a third pip, plays
		// the hit sound and moves to PERCH_CANNON.
		Blast(Hit.AREA);
		Check(State.PERCH_CANNON, -1);
		Assert.Equal(3, Pips());
		Assert.Equal(1, Plays(1));
		Assert.True(boss.bat.IsPlaying("Flap_Hit_Right"));
		Assert.Equal(new Vector3(20, -20, 0), boss.tnt[0].transform.position);
		// Half a second on, a blast inside the 1 s cooldown: no hit sound.
		Host.Frames(15, dt);
		Blast(Hit.AREA);
		Assert.Equal(1, Plays(1));

		// Perched, a yell, two drops 2 s apart, the dangle clip, then up the centre for 4.5 s.
		// A drop halves the belts, their treads and the scrolling texture.
		RunUntil(() => boss.belts[0].move.y != 1, 400, dt);
		Assert.Equal(new Vector3(0, 0.5f, 0), boss.belts[0].move);
		Assert.Equal(new Vector3(0, -0.5f, 0), boss.belts[1].move);
		Assert.Equal(0.5f, boss.objectBelts[1].data.tredSpeed);
		Assert.Equal(0.5f, boss.uvUpdate.uvMaterials[0].timeScale);
		RunUntil(() => boss.state == State.ATTACK_CENTER, 400, dt);
		Assert.Equal(1, Plays(0));
		// At the centre attack the bat sits at local (0, -25, -9), and one hit-free sound has
		// played.
		Assert.Equal(new Vector3(0, -25, -9), boss.batTransform.localPosition);
		// 150 frames is the 4.5 s up the centre; one more frame switches to RIDER_FALL.
		Host.Frames(150, dt);
		Check(State.ATTACK_CENTER, -1);
		Host.Frame(dt);
		Check(State.RIDER_FALL, -1);
		Assert.True(boss.noticeObject.active && boss.rider.IsPlaying("Falling_A"));
		// Let go 10 above the bat (at 120.3), the rider falls 8 u/s.
		Host.Frames(10, dt);
		// The rider lets go at 130.3, ten above the bat at 120.3. It falls 8 u/s for 10 frames
		// (0.3 s), so 130.3 - 2.4 = 127.9.
		Assert.Equal(127.9f, boss.riderTransform.position.y, 1);

		// A blast on the falling rider kills it. Time runs at 0.3, both belts lock and stop, and
		// level 5 is asked for only later.
		Blast(Hit.AREA);
		Check(State.DEAD, -1);
		Assert.Equal(1, Plays(2));
		Assert.Equal(0.3f, Time.timeScale);
		Assert.True(boss.belts[0].grip.isLocked && boss.belts[1].grip.isLocked);
		Assert.Equal(Vector3.zero, boss.belts[0].move);
		Assert.Equal(-1, load);
		RunUntil(() => load == 5, 100, dt);
		Assert.False(boss.riderRenderer.active);
		// Once level 5 is asked for, the rider mesh is off and the rider has moved deeper than 15
		// in local z.
		Assert.True(boss.riderTransform.localPosition.z > 15);
	}

	[Fact]
	public void OnlyBlastAndAreaHitOnceASecondAndTheFallingRiderDiesOnLanding()
	{
		Fight(1);
		Enter();
		RunUntil(() => boss.state == State.BACK_FLY, 100, dt);
		// SWORD and PROJECTILE hits leave health at 1 and play no hit sound.
		Blast(Hit.SWORD);
		Blast(Hit.PROJECTILE);
		Check(State.BACK_FLY, 1);
		Assert.Equal(0, Plays(1));
		// A BLAST hit costs one point without changing state.
		Blast(Hit.BLAST);
		Check(State.BACK_FLY, 0);
		// The AREA blast comes 32 frames (0.96 s) after the BLAST hit and is ignored. Two frames
		// later, 1.02 s after, the next one counts and moves to PERCH_CANNON at -1.
		Host.Frames(31, dt);
		Blast(Hit.AREA);
		Check(State.BACK_FLY, 0);
		Host.Frame(dt);
		Blast(Hit.AREA);
		Check(State.PERCH_CANNON, -1);

		// No second blast: the rider falls from 30 above the zone at 8 u/s and lands.
		RunUntil(() => boss.state == State.RIDER_FALL, 600, dt);
		// Thirty units at 8 u/s take 3.75 s, about 125 frames. After 126 frames the rider is still
		// falling, and the next frame it lands and the boss is DEAD.
		Host.Frames(126, dt);
		Check(State.RIDER_FALL, -1);
		Host.Frame(dt);
		Check(State.DEAD, -1);
		RunUntil(() => load == 5, 100, dt);
	}

	[Fact]
	public void AGrippedBeltDropsTheHeroAndACameraFallResetsTheFight()
	{
		Fight(0);
		Enter();
		RunUntil(() => boss.state == State.BACK_FLY, 100, dt);
		Vector3 start = boss.belts[0].gripHold.position;
		hero.Show(new Vector3(1.5f, 100, 0));
		// The hero grips the left belt, and while gripped the magnet object is off.
		Host.Enter(hero.collider, boss.belts[0].collider);
		Host.Frame(dt);
		Assert.True(hero.isGrip);
		Assert.False(boss.magnets[0].active);
		// The hold, 0.6 in from the belt, rises 1 u/s: 2 from its start in the 64th frame.
		Host.Frames(62, dt);
		Assert.True(hero.isGrip);
		Host.Frame(dt);
		Assert.False(hero.isGrip || boss.belts[0].grip.isGrip);
		// After the drop neither hero nor belt reports a grip, and the hold is back at its start.
		Assert.Equal(start, boss.belts[0].gripHold.position);

		Blast(Hit.AREA);
		Host.Frames(20, dt);
		// Moving the camera to y 79, 21 below the zone, sets restart. The fight then returns to
		// ENTER with health 0 and two pips, the gate opening, the magnet on and the rider back on
		// the saddle.
		boss.mainCameraTransform.position = new Vector3(5, 79, -18);
		RunUntil(() => boss.restart, 100, dt);
		Check(State.ENTER, 0);
		Assert.Equal(Gate.GateState.OPENING, gate.myState);
		Assert.True(boss.magnets[0].active);
		Assert.Equal(2, Pips());
		Assert.Same(boss.saddleTransform, boss.riderTransform.parent);

		// Back in the zone the fight starts over.
		boss.mainCameraTransform.position = new Vector3(5, 100, -18);
		Enter();
		Assert.False(boss.restart);
		RunUntil(() => boss.state == State.BACK_FLY, 100, dt);
		Blast(Hit.AREA);
		Check(State.PERCH_CANNON, -1);
	}
}
