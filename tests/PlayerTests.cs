using UnityEngine;
using Xunit;

/// <summary>J06 player movement, jumping and gripping.</summary>
public class PlayerTests : Game
{
	/// <summary>
	/// The "J06 player set": the level with its brokers and follow camera, and "Hero" with its
	/// animation, jump stick, bow and slash; with `audio`, a CharacterAudio whose every effect is
	/// "Sfx", and an AudioMarket. Call inside Host.Build; other jobs' tests build their player so.
	/// </summary>
	protected internal static NinjaController BuildPlayerSet(int hitPoints, bool audio)
	{
		Add<SharedSettings>("Shared").levelLoadWait = Add<AssetBundleWait>("Wait");
		Add<LevelSettings>("Level").gameOn = true;
		Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		Add<TintGroupManager>("Tints");
		Add<HumanInteraction>("Input");
		Add<EffectMarket>("Effects");
		Add<VerticalGating>("Gating");
		Add<GripBroker>("Grips");
		Add<AttackBroker>("Attacks");

		// The stick reads the touches before the hero acts on them.
		Add<AnalogStick>("Stick").touchAnywhere = true;
		GameObject hero = Make("Hero", typeof(CapsuleCollider));
		hero.tag = "Player";
		NinjaController player = hero.AddComponent<NinjaController>();
		player.hitPoints = hitPoints;
		player.terminalVelocity = 11;
		player.gravity = new Vector3(0, -20, 0);
		player.boostDuration = 0.5f;
		player.spawnPoint = Add<SpawnPoint>("Spawn");
		player.spawnPoint.transform.position = new Vector3(1.5f, 0, 0);
		player.lastGrip = new GameObject("LastGrip").transform;

		CharacterAnimation look = Child<CharacterAnimation>(hero, "Rig");
		look.anim = look.gameObject.AddComponent<Animation>();
		AnimationClip clip = null;
		foreach (string name in new[] { "Wall_Cling_Left_Idle_A", "Wall_Cling_Right_Idle_D", "Floor_Cling_Idle_A",
			"Fall_Glide_Left", "Jump_Fly_Centre_Loop", "Jump_Fly_Left_Loop", "Boost_Down_Left", "Hurt_Fall_Left_Loop", "Attack_C_Left" })
			look.anim.AddClip(clip = new AnimationClip(name, 1, WrapMode.Loop));
		look.absolutePosition = look.cancelMove = look.lookPivot = Child<Transform>(look.gameObject, "Pivot");
		EyeSwap eye = new EyeSwap();
		eye.eye = Child<MeshRenderer>(look.gameObject, "Eye");
		eye.eyeType = EyeSwap.EyeTypes.PILL;
		look.eyes = new[] { eye };
		look.eyeAnim = eye.eye.gameObject.AddComponent<Animation>();
		look.eyeAnim.AddClip(new AnimationClip("Blink", 1, WrapMode.Once));
		look.playerRenderer = new Renderer[] { look.gameObject.AddComponent<MeshRenderer>() };
		look.trail = look.gameObject.AddComponent<ParticleEmitter>();
		// Attacks, wall idles and deaths each draw from one clip.
		look.characterAttacks = look.rightIdles = look.leftIdles = look.death = new RandomAnimation();
		look.death.clips = new[] { clip };

		player.attackSlash = Child<NinjaSlash>(hero, "Slash");
		player.attackSlash.pointer = new GameObject[0];
		player.bow = Child<BowAim>(hero, "Bow");
		player.bow.pullBack = Child<Transform>(player.bow.gameObject, "PullBack");
		player.bow.aimSlash = player.attackSlash;
		player.bow.colorChange = new Material(Shader.Find("Tint"));

		CameraScrolling cam = Make("Cam", typeof(Camera)).AddComponent<CameraScrolling>();
		cam.target = hero.transform;
		cam.editAspect = new Camera[0];

		if (audio)
		{
			Add<AudioMarket>("Audio");
			AudioEffect sfx = Make("Sfx", typeof(AudioSource)).AddComponent<AudioEffect>();
			sfx.mySource = sfx.GetComponent<AudioSource>();
			CharacterAudio voice = hero.AddComponent<CharacterAudio>();
			voice.launch = voice.land = voice.attack = voice.stompBoost = voice.pullBack = sfx;
			voice.aim = voice.charge = voice.smoke = voice.ouch = voice.death = voice.raccoonJump = voice.raccoonHurt = sfx;
			voice.raccoonAttack = new RandomAudio();
			voice.raccoonAttack.clips = new[] { sfx };
		}
		return player;
	}

	/// <summary>A wall: a collider tagged "Grip" and a Gripable (hold at its centre, size 3, buffer 1).</summary>
	protected internal static Gripable Wall(string name, Vector3 position, GripType side)
	{
		GameObject wall = Make(name, typeof(BoxCollider));
		wall.tag = "Grip";
		wall.transform.position = position;
		Gripable grip = wall.AddComponent<Gripable>();
		grip.gripType = side;
		grip.gripHold = Child<Transform>(wall, "Hold");
		grip.gripSize = 3;
		grip.gripBuffer = 1;
		return grip;
	}

	/// <summary>A drag on the jump stick: touch Began, Moved and Ended, a frame each.</summary>
	protected internal static void Drag(Vector2 from, Vector2 to)
	{
		Touch(TouchPhase.Began, from.x, from.y);
		Touch(TouchPhase.Moved, to.x, to.y);
		Touch(TouchPhase.Ended, to.x, to.y);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	NinjaController hero;
	Gripable wallA, wallB;

	void Start(System.Action scene = null)
	{
		Host.Build(delegate {
			hero = BuildPlayerSet(1, false);
			wallA = Wall("WallA", new Vector3(1, 0, 0), GripType.LEFT);
			wallB = Wall("WallB", new Vector3(5.5f, 3.4f, 0), GripType.RIGHT);
			if (scene != null)
				scene();
		});
		Host.Frame(0.05f);
		hero.Show(new Vector3(1.5f, 0, 0));
		Host.Enter(hero.collider, wallA.collider);
	}

	protected internal static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
	}

	protected internal static bool Playing(string clip)
	{
		return SharedInfo.sharedSettings.playerAnimation.anim.IsPlaying(clip);
	}

	[Fact]
	public void AJumpFromOneWallGripsTheNext()
	{
		Start();
		Assert.True(hero.isGrip && hero.gripType == GripType.LEFT && Playing("Wall_Cling_Left_Idle_A"));
		Near(new Vector3(1.6f, 0, 0), hero.transform.position);
		Near(new Vector3(1.6f, 0, 0), hero.lastGrip.position);

		bool gameOn = false;
		Messenger<bool>.AddListener("game:on", delegate(bool on) { gameOn = on; });
		Touch(TouchPhase.Began, 100, 400);
		Touch(TouchPhase.Moved, 180, 480);
		Assert.Equal(0.4f, Time.timeScale, 3);
		Assert.Equal(-1.49f, hero.bow.pullBack.localPosition.x, 2);
		Touch(TouchPhase.Ended, 180, 480);
		Assert.False(hero.isGrip || wallA.isGrip);
		Assert.Equal(1f, Time.timeScale);
		Near(new Vector3(15.56f, 15.56f, 0), hero.motion.velocity);
		Assert.Equal(33f, hero.motion.terminalVelocity, 3);
		Host.Frame(0.05f);
		Assert.True(gameOn);
		Host.Frames(3, 0.05f);

		Host.Enter(hero.collider, wallB.collider);
		Assert.True(hero.isGrip && hero.gripType == GripType.RIGHT && Playing("Wall_Cling_Right_Idle_D"));
		// The hold is 0.6 in from the wall, at the height of the boost (no gravity): 0.22 s on.
		Near(new Vector3(4.9f, 15.56f * 0.22f, 0), hero.transform.position);
		Assert.Equal(Vector3.zero, hero.motion.velocity);
		Assert.Equal(11f, hero.motion.terminalVelocity);
	}

	[Fact]
	public void AFlipHoldTurnsItsBlockUpForTheGripAndDownOnceTheHeroDropsBelow()
	{
		Transform part = null;
		GripFlip flip = null;
		Start(delegate {
			flip = Make("Flip", typeof(Animation)).AddComponent<GripFlip>();
			flip.grip = wallB;
			flip.gripTransform = wallB.transform;
			flip.impact = flip.GetComponent<Animation>();
			foreach (string name in new[] { "Land_Top", "Loop" })
				flip.impact.AddClip(new AnimationClip(name, 1, WrapMode.Loop));
			part = Child<Transform>(wallB.gameObject, "Part");
			part.localPosition = new Vector3(0, 1, 0);
		});
		// Start turns the block half over, face down.
		Near(new Vector3(5.5f, 2.4f, 0), part.position);

		Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Frames(4, 0.05f);
		Host.Enter(hero.collider, wallB.collider);
		Host.Frames(12, 0.05f);
		Assert.True(flip.faceUp && hero.isGrip);
		Near(new Vector3(5.5f, 4.4f, 0), part.position);

		// Launched down and left, the hero drops below the hold and it turns back down.
		Drag(new Vector2(180, 480), new Vector2(100, 400));
		Host.Frames(14, 0.05f);
		Assert.False(flip.faceUp);
		Near(new Vector3(5.5f, 2.4f, 0), part.position);
	}

	[Fact]
	public void AGripOnASlightlyTiltedWallStillHoldsTheHeroOffItsFace()
	{
		Start(delegate { wallA.transform.rotation = Quaternion.Euler(0, 0, 1); });
		Assert.True(hero.isGrip);
		Near(new Vector3(1.6f, 0, 0), hero.transform.position);
	}

	[Fact]
	public void AGripOnAScaledWallHoldsTheHeroAtTheHeightItTouched()
	{
		Start(delegate {
			wallA.transform.position = new Vector3(1, -1, 0);
			wallA.transform.localScale = new Vector3(2, 2, 1);
		});
		Assert.True(hero.isGrip);
		// The hold stands 0.6 off the face in the wall's own units: 1.2 here.
		Near(new Vector3(2.2f, 0, 0), hero.transform.position);
	}

	[Fact]
	public void ATapOrAPulledBackDragLaunchesNothingAndTheLeftWallIsNotRegrippedAtOnce()
	{
		Start();
		Touch(TouchPhase.Began, 100, 400);
		Touch(TouchPhase.Ended, 100, 400);
		Host.Frame(0.05f);
		Assert.True(hero.isGrip && !SharedInfo.stickControl.isRipe);
		// Released under half its peak pull, the bow is not ready.
		Touch(TouchPhase.Began, 100, 400);
		Touch(TouchPhase.Moved, 220, 520);
		Touch(TouchPhase.Moved, 110, 410);
		Touch(TouchPhase.Ended, 110, 410);
		Assert.True(hero.isGrip);
		Assert.Equal(Vector3.zero, hero.motion.velocity);

		Drag(new Vector2(100, 400), new Vector2(180, 480));
		Host.Enter(hero.collider, wallA.collider);
		Assert.False(hero.isGrip || wallA.isGrip);
	}

	[Fact]
	public void TheAimLeavesTheWallAndGravityTakesOverAfterTheBoost()
	{
		Start();
		// Straight up from a left wall: the aim is pushed off the wall (x = 0.6·|y|) and the stick
		// centre 10 px toward it, so the release reads (10,80): y = 22·80/√6500.
		Drag(new Vector2(100, 400), new Vector2(100, 480));
		float y = 22 * 80 / (float)System.Math.Sqrt(6500);
		Near(new Vector3(0.6f * y, y, 0), hero.motion.velocity);
		Host.Frames(10, 0.05f);
		Assert.Equal(11f, hero.motion.terminalVelocity);
		Assert.Equal(11f, hero.motion.velocity.magnitude, 3);
		RunUntil(() => hero.motion.velocity.y < 0, 30, 0.05f);
		Host.Frame(0.05f);
		Assert.True(Playing("Fall_Glide_Left"));
		Assert.Equal(8.8f, hero.transform.position.x, 3);
	}

	[Fact]
	public void ZonesPadsAndMagnetsActOnTheHero()
	{
		Start();
		// A grip-release zone lets go and hurts: only a bottom grip catches the hero for 0.4 s.
		GameObject zone = Make("Zone", typeof(BoxCollider), typeof(GripRelease));
		NewMagnet magnet = Make("Magnet", typeof(BoxCollider)).AddComponent<NewMagnet>();
		magnet.transform.position = new Vector3(4.6f, 4, 0);
		magnet.strength = 10;
		magnet.velocityDoesntMatters = true;
		BoostUp pad = Make("Pad", typeof(BoxCollider)).AddComponent<BoostUp>();
		Host.Frame(0.05f);
		Host.Enter(zone.collider, hero.collider);
		Assert.False(hero.isGrip || wallA.isGrip);

		// The magnet pulls by strength/distance per second on each axis toward it.
		Host.Enter(magnet.collider, hero.collider);
		Near(new Vector3(1.7f, 0.1f, 0), hero.motion.position);
		Assert.True(Playing("Attack_C_Left"));

		Host.Frames(3, 0.05f);
		Host.Enter(hero.collider, wallA.collider);
		Assert.False(hero.isGrip);
		Host.Frames(6, 0.05f);
		Host.Enter(hero.collider, wallA.collider);
		Assert.True(hero.isGrip);

		// A boost pad launches even from a grip: straight up at three times the speed cap.
		Host.Enter(pad.collider, hero.collider);
		Assert.False(hero.isGrip);
		Assert.Equal(new Vector3(0, 33, 0), hero.motion.velocity);
		Assert.Equal(33f, hero.motion.terminalVelocity);
	}

	[Fact]
	public void TheHeroStillTurnsOnThePedestalAfterItsRigIsSwitchedOffAndOn()
	{
		Start();
		GameObject rig = SharedInfo.sharedSettings.playerAnimation.gameObject;
		rig.active = false;
		rig.active = true;
		Messenger<float>.Invoke("rotateBySwipe", 1);
		Assert.Equal(0.479f, rig.transform.rotation.y, 3);
	}

	[Fact]
	public void AnUnloadedPointControlNoLongerAnswersPauses()
	{
		PointControl point = null;
		Host.Build(delegate { point = Add<PointControl>("Point"); });
		Host.Frame(0.05f);
		point.chargeAttack = true;
		Object.DestroyObject(point.gameObject);
		Host.Frame(0.05f);
		Messenger<bool>.Invoke("pause", false);
		Assert.True(point.chargeAttack);
	}
}
