using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>J29 mini-games: AutoWall rounds on a MiniGameWall kept by MiniGameScoreBoard, Ninja's crate waves, Endless's recycled background.</summary>
public class MiniGameTests : Game
{
	const float dt = 0.03f;
	static readonly Material on = new Material(null), off = new Material(null);
	Camera cam;
	MiniGameScoreBoard board;
	AudioEffect fail;
	MenuActionReward reward;
	NinjaController player;
	AudioSource voice;
	MiniGameWall wall;
	MiniGameButton b0;
	MiniGameWallSpotable[] items;
	BoxCollider sword;

	static Transform At(string name, Transform parent, float x, float y)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	static AudioEffect Sound(string name)
	{
		AudioEffect effect = Add<AudioEffect>(name);
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		return effect;
	}

	static Gripable Grip(Transform parent)
	{
		Gripable grip = At("Grip", parent, 0, 0).gameObject.AddComponent<Gripable>();
		grip.gripHold = At("Hold", grip.transform, 0, 0);
		return grip;
	}

	static MiniGameButton Push(string name)
	{
		MiniGameButton b = Add<MiniGameButton>(name);
		b.button = Grip(b.transform);
		b.effect = b.transform;
		b.buttonAnim = b.gameObject.AddComponent<Animation>();
		b.buttonAnim.AddClip(b.pressAnim = new AnimationClip("Press", 0.2f, WrapMode.Once));
		b.buttonAnim.AddClip(b.releaseAnim = new AnimationClip("Release", 0.2f, WrapMode.Once));
		b.buttonRender = b.gameObject.AddComponent<MeshRenderer>();
		b.buttonON = on;
		b.buttonOFF = off;
		return b;
	}

	/// <summary>A wall at `y` under `parent`: slots LEFT (x 1) and RIGHT (x 9), and `count` BREAK items alternating sides.</summary>
	static MiniGameWall Wall(Transform parent, float y, int count, out MiniGameWallSpotable[] spots)
	{
		MiniGameWall w = At("Wall", parent, 0, y).gameObject.AddComponent<MiniGameWall>();
		w.slotParent = At("Slots", w.transform, 0, 0);
		w.spotParent = At("Spots", w.transform, 0, 0);
		w.hideSpot = At("Hide", null, 20, -20);
		for (int i = 0; i < 2; i++)
		{
			MiniGameWallSlot slot = At("Slot" + i, w.slotParent, 1 + 8 * i, 0).gameObject.AddComponent<MiniGameWallSlot>();
			slot.side = (MiniGameWallSlot.WallSide)i;
			slot.wallSpot = Grip(slot.transform).transform;
		}
		spots = new MiniGameWallSpotable[count];
		for (int i = 0; i < count; i++)
		{
			spots[i] = At("S" + i, w.spotParent, 0, 0).gameObject.AddComponent<MiniGameWallSpotable>();
			spots[i].sideType = (MiniGameWallSlot.WallSide)(i % 2);
			spots[i].statusType = MiniGameWallSlot.WallSlotStatus.BREAK;
			GameObject item = Make("Item" + i, typeof(BoxCollider), typeof(ReActivateMe), typeof(Attackable), typeof(Destructable));
			item.tag = "Attackable";
			item.transform.parent = spots[i].transform;
			item.GetComponent<Destructable>().damageLimit = 1;
		}
		return w;
	}

	/// <summary>
	/// The least of a live player that the mini-games call (Respawn on reset, QuickDeath and BoostUp): the hero with its
	/// spawn point, slash, stick, animation and voice, and the follow camera. It wakes after the scene, as the shared
	/// scene's player does, so its own movement (J06) is not in the loop.
	/// </summary>
	GameObject LivePlayer()
	{
		GameObject rig = new GameObject("PlayerRig");
		rig.active = false;
		GameObject hero = Make("Hero", typeof(BoxCollider), typeof(NinjaController), typeof(NinjaSlash), typeof(AnalogStick), typeof(SpawnPoint));
		hero.tag = "Player";
		hero.transform.parent = rig.transform;
		hero.transform.position = new Vector3(5, -30, 0);
		player = hero.GetComponent<NinjaController>();
		player.spawnPoint = hero.GetComponent<SpawnPoint>();
		(player.attackSlash = hero.GetComponent<NinjaSlash>()).pointer = new GameObject[0];
		CharacterAnimation look = hero.AddComponent<CharacterAnimation>();
		look.anim = hero.AddComponent<Animation>();
		look.anim.AddClip(new AnimationClip("Idle", 1, WrapMode.Loop));
		look.absolutePosition = look.cancelMove = hero.transform;
		look.playerRenderer = new Renderer[] { hero.AddComponent<MeshRenderer>() };
		look.eyes = new EyeSwap[] { new EyeSwap() };
		look.eyes[0].eye = look.playerRenderer[0];
		look.trail = hero.AddComponent<ParticleEmitter>();
		AudioEffect hurt = Sound("Voice");
		hurt.transform.parent = rig.transform;
		voice = hurt.mySource;
		CharacterAudio audio = hero.AddComponent<CharacterAudio>();
		audio.ouch = audio.death = audio.raccoonHurt = hurt;
		Camera follow = Add<Camera>("Follow");
		follow.transform.parent = rig.transform;
		follow.gameObject.AddComponent<CameraScrolling>().editAspect = new Camera[0];
		return rig;
	}

	/// <summary>
	/// Base in a first scene starts the tracker, and its loop goes with that scene. The mini-game scene: the menu input
	/// with its loop, the markets, the shared settings with the rewards and their pop-up, the stat helpers, the score
	/// board with its reset button, then `game`; the player wakes last (a stand-in where no reset is tapped).
	/// </summary>
	void Scene(int level, MiniGameScoreBoard.ScoreType type, bool live, Action game)
	{
		Host.Build(delegate { BuildBase(VerticalGating.GateType.DOJO, false); });
		Host.Frame(dt);
		Object.DestroyImmediate(((CentralUpdate)Object.FindObjectOfType(typeof(CentralUpdate))).gameObject);
		StatisticTracker.levelType = StatisticTracker.LevelType.MINIGAME;
		GameObject rig = null;
		Host.Build(delegate {
			Add<TintGroupManager>("Tints");
			Add<EffectMarket>("Effects");
			Add<AudioMarket>("Audio");
			Add<AttackBroker>("Attacks");
			Add<VerticalFocus>("Focus").cameraHeight = 10;
			Add<DebrisMarket>("Debris");
			DebrisBurst burst = Add<DebrisBurst>("Burst");
			burst.burstMeshes = new Transform[0];
			burst.burstDirection = new Vector3[0];
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			shared.rewards = Add<RewardsManager>("Rewards");
			shared.rewards.newHighScore = shared.rewards.gameObject.AddComponent<MeshRenderer>();
			shared.rewards.miniGameMultiplier = new float[] { 3, 2, 1 };
			reward = shared.rewards.gameObject.AddComponent<MenuActionReward>();
			reward.title = Add<TextMesh>("Title");
			reward.creditText = Add<TextMesh>("Credits");
			reward.myConfirm = Add<MenuConfirm>("PopUp");
			reward.myConfirm.show = reward.myConfirm.hide = reward.myConfirm.transform;
			reward.myConfirm.confirm = reward.myConfirm.gameObject.AddComponent<UserInterfaceTouch>();
			StatHelperDisplay display = Make("Display", typeof(MeshRenderer)).AddComponent<StatHelperDisplay>();
			display.elapsedDisplay = display.gameObject.AddComponent<TextMesh>();
			display.leaderboard = Add<OpenLeaderBoard>("Leaderboard");
			StatHelperComplete complete = Make("Complete", typeof(MeshRenderer)).AddComponent<StatHelperComplete>();
			complete.elapsedComplete = complete.coinsComplete = complete.gameObject.AddComponent<TextMesh>();
			complete.myBroker = Add<InterfaceBroker>("CompleteBroker");
			board = Make("Board", typeof(MeshRenderer)).AddComponent<MiniGameScoreBoard>();
			board.level = level;
			board.scoreType = type;
			board.name = "Mini " + level;
			board.score = Add<TextMesh>("Score");
			board.count = Add<TextMesh>("Count");
			board.time = Add<TextMesh>("Time");
			board.highScore = Add<TextMesh>("High");
			board.reset = new GameObject("ResetMenu");
			board.resetItem = Button("Reset", new Vector3(0, 0, 10)).GetComponent<UserInterfaceTouch>();
			board.clock = new MaterialState();
			board.clock.ON = on;
			board.clock.OFF = off;
			board.clock.State = board.renderer;
			fail = Sound("Fail");
			game();
			if (live)
				rig = LivePlayer();
			cam = MenuInput(true);
		});
		if (live)
			rig.active = true;
		else
			player = PlayerStandIn();
		Host.Frame(dt);
	}

	/// <summary>The AutoWall set: the wall with items S0 (LEFT) and S1 (RIGHT), button B0, AutoWall and a sword to hit items with.</summary>
	void AutoWall()
	{
		wall = Wall(null, 3, 2, out items);
		b0 = Push("B0");
		MiniGameAutoWall auto = Add<MiniGameAutoWall>("AutoWall");
		auto.buttons = new MiniGameButton[] { b0 };
		auto.scoreBoard = board;
		auto.wall = wall;
		auto.failAudio = fail;
		DangerousObstacle blade = Make("Sword", typeof(BoxCollider)).AddComponent<DangerousObstacle>();
		blade.transform.position = new Vector3(50, 50, 0);
		blade.attackPack = new AttackPack();
		blade.attackPack.attackType = AttackPack.AttackType.SWORD;
		blade.attackPack.damage = 1;
		sword = blade.GetComponent<BoxCollider>();
	}

	void Hit(MiniGameWallSpotable item)
	{
		Host.Enter(sword, item.GetComponentInChildren<BoxCollider>());
	}

	MiniGameWallSlot Slot(int i)
	{
		return wall.slotParent.GetChild(i).GetComponent<MiniGameWallSlot>();
	}

	/// <summary>The player grips a hold and lets go: the tracker starts its clock.</summary>
	void StartClock()
	{
		player.isGrip = true;
		Host.Frame(dt);
		player.isGrip = false;
		Host.Frame(dt);
	}

	[Fact]
	public void AutoWallScoresEachBrokenItemUntilTheClockRunsOut()
	{
		bool started = false;
		Scene(0, MiniGameScoreBoard.ScoreType.POINTS, true, AutoWall);
		Messenger<bool>.AddListener("game:on", delegate(bool b) { started = b; });
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Assert.False(reward.myConfirm.showMe);

		Tap(cam, board.resetItem);
		Assert.False(SharedInfo.centralUpdate.IsPaused());
		Assert.Equal(new[] { "00", "0 left", "0:30" }, new[] { board.score.text, board.count.text, board.time.text });
		Assert.Same(on, b0.buttonRender.sharedMaterial);
		Assert.True(b0.buttonAnim.IsPlaying("Release"));

		b0.button.isGrip = true;
		Host.Frame(dt);
		Assert.Same(off, b0.buttonRender.sharedMaterial);
		Assert.True(b0.isLock());
		RunUntil(() => board.count.text == "2 left", 20, dt);
		Assert.False(b0.isLock());
		for (int i = 0; i < 2; i++)
		{
			Assert.Equal(Slot(i).wallSpot.position, items[i].transform.position);
			Assert.Equal(MiniGameWallSlot.WallSlotStatus.BREAK, Slot(i).status);
		}

		StartClock();
		Assert.True(started);
		for (int i = 0; i < 2; i++)
		{
			Hit(items[i]);
			RunUntil(() => Slot(i).status == MiniGameWallSlot.WallSlotStatus.EMPTY, 5, dt);
			Assert.Equal("0" + (i + 1), board.score.text);
			Assert.Equal(wall.hideSpot.position, items[i].transform.position);
		}
		RunUntil(() => b0.buttonRender.sharedMaterial == on, 10, dt);
		Assert.Equal("0 left", board.count.text);
		Assert.Equal(new Vector3(0, 5.5f, 0), player.motion.velocity);
		b0.button.isGrip = false;

		RunUntil(() => fail.mySource.plays == 1, 1100, dt);
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Assert.Equal(2, PlayerPrefs.GetInt("MiniGame-HighScore0"));
		Assert.True(Logged("New-High-Score! 2"));
		Assert.Equal(new long[] { 2 }, GameCenterBinding.scores["minigame.autowall"]);
		Assert.True(SharedInfo.sharedSettings.rewards.newHighScore.enabled);
		Assert.True(reward.myConfirm.showMe);
		Assert.Equal(new[] { "Mini 0", "6", "2" }, new[] { reward.title.text, reward.creditText.text, board.highScore.text });
		Assert.Equal(4, voice.plays);
		Assert.Equal(0, StatisticTracker.elapsed);
	}

	[Fact]
	public void AGrippedSlotIsSkippedAndAnItemBrokenBeforeTheClockScoresNothing()
	{
		Scene(0, MiniGameScoreBoard.ScoreType.POINTS, true, AutoWall);
		Tap(cam, board.resetItem);
		Gripable held = Slot(0).wallSpot.GetComponent<Gripable>();
		held.isGrip = true;
		b0.button.isGrip = true;
		Host.Frames(10, dt);
		// The wall keeps spawning past the held LEFT slot, so the round is not judged and B0 stays locked.
		Assert.Equal(MiniGameWallSlot.WallSlotStatus.BREAK, Slot(1).status);
		Assert.Equal(MiniGameWallSlot.WallSlotStatus.EMPTY, Slot(0).status);
		Assert.False(items[0].spotted);
		Assert.True(wall.IsSpawning());
		Assert.True(b0.isLock());
		Assert.Equal("0 left", board.count.text);

		held.isGrip = false;
		RunUntil(() => board.count.text == "2 left", 10, dt);
		Assert.Equal(Slot(0).wallSpot.position, items[0].transform.position);
		Assert.False(b0.isLock());

		Hit(items[0]);
		RunUntil(() => board.count.text == "1 left", 10, dt);
		Assert.Equal("00", board.score.text);
		Assert.Equal(0, board.scoreCount);
		Assert.Equal(MiniGameWallSlot.WallSlotStatus.EMPTY, Slot(0).status);
		Assert.Equal(wall.hideSpot.position, items[0].transform.position);
	}
}
