using System;
using UnityEngine;
using Xunit;

/// <summary>J29 mini-games: AutoWall rounds on a MiniGameWall kept by MiniGameScoreBoard, Ninja's crate waves, Endless's recycled background.</summary>
public class MiniGameTests : Game
{
	/// <summary>
	/// Every frame in these tests steps 0.03 s, so the frame counts in the waits below are counts
	/// of these steps.
	/// </summary>
	const float dt = 0.03f;
	/// <summary>
	/// These are two distinct instances compared by reference. Buttons and the board clock are
	/// given them, so a test reads a lit or unlit state from which instance a renderer holds.
	/// </summary>
	static readonly Material on = new Material(null), off = new Material(null);
	/// <summary>
	/// Equal to the hide spot Wall places unparented at (20, -20) and to the crates' starting
	/// position, so comparing with it tells whether an item or crate is out of play.
	/// </summary>
	static readonly Vector3 parked = new Vector3(20, -20, 0);
	Camera cam;
	MiniGameScoreBoard board;
	AudioEffect fail;
	MenuActionReward reward;
	NinjaController player;
	MiniGameWall wall;
	MiniGameButton b0;
	/// <summary>
	/// Filled through Wall's out parameter. In the Endless test the second Wall call replaces the
	/// first call's array; both arrays are empty.
	/// </summary>
	MiniGameWallSpotable[] items;
	/// <summary>
	/// Set only by AutoWall; Hit needs it.
	/// </summary>
	BoxCollider sword;

	/// <summary>
	/// Parenting comes before localPosition, so x and y are relative to the parent. With a null
	/// parent they are world coordinates, which the hide spots rely on.
	/// </summary>
	static Transform Point(string name, Transform parent, float x, float y)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = new Vector3(x, y, 0);
		return t;
	}

	static T At<T>(string name, Transform parent, float x, float y) where T : Component
	{
		return Point(name, parent, x, y).gameObject.AddComponent<T>();
	}

	/// <summary>
	/// Each effect gets its own AudioSource, so a test can count that effect's plays alone.
	/// </summary>
	static AudioEffect Sound(string name, Transform parent)
	{
		AudioEffect effect = At<AudioEffect>(name, parent, 0, 0);
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		return effect;
	}

	/// <summary>
	/// The hold is a child at zero offset, so it shares the grip's position, which is what the
	/// item-on-slot position checks compare against.
	/// </summary>
	static Gripable Grip(Transform parent)
	{
		Gripable grip = At<Gripable>("Grip", parent, 0, 0);
		grip.gripHold = Point("Hold", grip.transform, 0, 0);
		return grip;
	}

	/// <summary>
	/// Lit and unlit are read through buttonRender.sharedMaterial against on and off. The Press and
	/// Release clips last 0.2 s and play once, and a test can see them with buttonAnim.IsPlaying.
	/// </summary>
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

	/// <summary>A wall at height y: slots LEFT (x 1) and RIGHT (x 9), each with a hold, and `count` BREAK items, S0 LEFT, S1 RIGHT.</summary>
	static MiniGameWall Wall(Transform parent, float y, int count, out MiniGameWallSpotable[] spots)
	{
		MiniGameWall w = At<MiniGameWall>("Wall", parent, 0, y);
		w.slotParent = Point("Slots", w.transform, 0, 0);
		w.spotParent = Point("Spots", w.transform, 0, 0);
		// Unparented, so its world position is (20, -20, 0), the same as parked.
		w.hideSpot = Point("Hide", null, 20, -20);
		for (int i = 0; i < 2; i++)
		{
			// Slot i sits at local x 1 + 8i, which is 1 for i = 0 and 9 for i = 1. The cast gives
			// slot i side value i, so slot order under slotParent matches side order.
			MiniGameWallSlot slot = At<MiniGameWallSlot>("Slot", w.slotParent, 1 + 8 * i, 0);
			slot.side = (MiniGameWallSlot.WallSide)i;
			slot.wallSpot = Grip(slot.transform).transform;
		}
		spots = new MiniGameWallSpotable[count];
		for (int i = 0; i < count; i++)
		{
			spots[i] = At<MiniGameWallSpotable>("S" + i, w.spotParent, 0, 0);
			// Spot i takes side value i, pairing it with slot i; the tests pass count 2 or 0.
			spots[i].sideType = (MiniGameWallSlot.WallSide)i;
			spots[i].statusType = MiniGameWallSlot.WallSlotStatus.BREAK;
			// The child item's BoxCollider is what Hit enters. The damage limit of 1 equals the
			// sword's damage of 1.
			GameObject item = Make("Item", typeof(BoxCollider), typeof(ReActivateMe), typeof(Attackable), typeof(Destructable));
			item.tag = "Attackable";
			item.transform.parent = spots[i].transform;
			item.GetComponent<Destructable>().damageLimit = 1;
		}
		return w;
	}

	/// <summary>
	/// The least of a live player that the mini-games call (Respawn on a reset, QuickDeath, BoostUp): the hero with its
	/// spawn point, slash, stick, animation and voice, and the follow camera. It wakes after the scene, as the shared
	/// scene's player would, so its own movement (J06) stays out of the loop.
	/// </summary>
	GameObject LivePlayer()
	{
		GameObject rig = new GameObject("PlayerRig");
		// Built inactive so no player component wakes during the build; Scene activates the rig
		// only after Host.Build returns.
		rig.active = false;
		player = At<NinjaController>("Hero", rig.transform, 5, -30);
		GameObject hero = player.gameObject;
		hero.tag = "Player";
		hero.AddComponent<BoxCollider>();
		hero.AddComponent<AnalogStick>();
		player.spawnPoint = hero.AddComponent<SpawnPoint>();
		(player.attackSlash = hero.AddComponent<NinjaSlash>()).pointer = new GameObject[0];
		CharacterAnimation look = hero.AddComponent<CharacterAnimation>();
		(look.anim = hero.AddComponent<Animation>()).AddClip(new AnimationClip("Idle", 1, WrapMode.Loop));
		look.absolutePosition = look.cancelMove = hero.transform;
		look.playerRenderer = new Renderer[] { hero.AddComponent<MeshRenderer>() };
		look.eyes = new EyeSwap[] { new EyeSwap() };
		look.eyes[0].eye = look.playerRenderer[0];
		look.trail = hero.AddComponent<ParticleEmitter>();
		CharacterAudio voice = hero.AddComponent<CharacterAudio>();
		// One effect serves as ouch, death and hurt voice, so its single play count gathers every
		// voice clip; the AutoWall quick death brings it to 4.
		voice.ouch = voice.death = voice.raccoonHurt = Sound("Voice", rig.transform);
		At<CameraScrolling>("Follow", rig.transform, 0, 0);
		return rig;
	}

	/// <summary>
	/// Base in a first scene starts the tracker; its loop goes with that scene. The mini-game scene: the markets, the
	/// shared settings with the rewards and their pop-up, the stat helpers, the board with its reset button and clock,
	/// `game`, and the menu input with the loop. The live player wakes last, or the stand-in where no reset is tapped.
	/// </summary>
	void Scene(int level, MiniGameScoreBoard.ScoreType type, bool live, Action game)
	{
		// The base scene gets its own build and one frame before the mini-game scene is built.
		Host.Build(delegate { BuildBase(VerticalGating.GateType.DOJO, false); });
		Host.Frame(dt);
		// SharedInfo.centralUpdate must be set again by the second build, since the tests call
		// IsPaused on it right after Scene.
		UnityEngine.Object.DestroyImmediate(SharedInfo.centralUpdate.gameObject);
		// Set between the two builds, before any mini-game component exists.
		StatisticTracker.levelType = StatisticTracker.LevelType.MINIGAME;
		GameObject rig = null;
		Host.Build(delegate {
			GameObject markets = Make("Markets", typeof(TintGroupManager), typeof(EffectMarket), typeof(AudioMarket), typeof(AttackBroker), typeof(DebrisMarket));
			markets.AddComponent<DebrisBurst>().burstMeshes = new Transform[0];
			markets.AddComponent<VerticalFocus>().cameraHeight = 10;
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			RewardsManager rewards = shared.rewards = Make("Rewards", typeof(MeshRenderer)).AddComponent<RewardsManager>();
			rewards.newHighScore = rewards.renderer;
			// Indexed by board level: level 0's high score of 2 credits 2 × 3 = 6, and level 1's
			// score of 4 credits 4 × 2 = 8.
			rewards.miniGameMultiplier = new float[] { 3, 2, 1 };
			reward = rewards.gameObject.AddComponent<MenuActionReward>();
			reward.title = Add<TextMesh>("Title");
			reward.creditText = Add<TextMesh>("Credits");
			MenuConfirm popUp = reward.myConfirm = Add<MenuConfirm>("PopUp");
			popUp.show = popUp.hide = popUp.transform;
			popUp.confirm = popUp.gameObject.AddComponent<UserInterfaceTouch>();
			StatHelperDisplay display = Make("Display", typeof(MeshRenderer), typeof(OpenLeaderBoard)).AddComponent<StatHelperDisplay>();
			display.elapsedDisplay = display.gameObject.AddComponent<TextMesh>();
			display.leaderboard = display.GetComponent<OpenLeaderBoard>();
			StatHelperComplete complete = Make("Complete", typeof(MeshRenderer), typeof(InterfaceBroker)).AddComponent<StatHelperComplete>();
			// One TextMesh serves as both the elapsed and the coins text.
			complete.elapsedComplete = complete.coinsComplete = complete.gameObject.AddComponent<TextMesh>();
			complete.myBroker = complete.GetComponent<InterfaceBroker>();
			board = Make("Board", typeof(MeshRenderer)).AddComponent<MiniGameScoreBoard>();
			board.level = level;
			board.scoreType = type;
			// The reward pop-up's title reads this name, so level 0 shows "Mini 0".
			board.name = "Mini " + level;
			board.score = Add<TextMesh>("Score");
			board.count = Add<TextMesh>("Count");
			board.time = Add<TextMesh>("Time");
			board.highScore = Add<TextMesh>("High");
			board.reset = new GameObject("ResetMenu");
			// The tests tap this item to unpause the loop and start a round.
			board.resetItem = Button("Reset", new Vector3(0, 0, 10)).GetComponent<UserInterfaceTouch>();
			board.clock = new MaterialState();
			board.clock.ON = on;
			board.clock.OFF = off;
			// The clock shows through the board's own renderer; the AutoWall test finds it off
			// once the time reads 0:04.
			board.clock.State = board.renderer;
			fail = Sound("Fail", null);
			game();
			// Only live scenes build the rig inside the build and wake it afterwards. The Endless
			// test passes false and gets PlayerStandIn instead.
			if (live)
				rig = LivePlayer();
			cam = MenuInput(true);
		});
		if (live)
			rig.active = true;
		else
			player = PlayerStandIn();
		// One frame lets the new scene start before the test acts.
		Host.Frame(dt);
	}

	/// <summary>The AutoWall set: the wall with S0 and S1, button B0, AutoWall, and a sword {SWORD, damage 1} to hit items with.</summary>
	void AutoWall()
	{
		// The wall stands at y 3 and holds two items: S0 on the left and S1 on the right.
		wall = Wall(null, 3, 2, out items);
		b0 = Push("B0");
		MiniGameAutoWall auto = Add<MiniGameAutoWall>("AutoWall");
		auto.buttons = new MiniGameButton[] { b0 };
		auto.scoreBoard = board;
		auto.wall = wall;
		auto.failAudio = fail;
		// Placed at (50, 50), away from the play area, so it touches items only through the
		// explicit Host.Enter in Hit.
		DangerousObstacle blade = At<DangerousObstacle>("Sword", null, 50, 50);
		blade.attackPack = new AttackPack();
		blade.attackPack.attackType = AttackPack.AttackType.SWORD;
		blade.attackPack.damage = 1;
		sword = blade.gameObject.AddComponent<BoxCollider>();
	}

	void Hit(MiniGameWallSpotable item)
	{
		// The spotable itself has no collider, so GetComponentInChildren finds the item that Wall
		// made under it.
		Host.Enter(sword, item.GetComponentInChildren<BoxCollider>());
	}

	MiniGameWallSlot Slot(int i)
	{
		// Children follow creation order, so Slot(0) is the LEFT slot at x 1 and Slot(1) the RIGHT
		// slot at x 9.
		return wall.slotParent.GetChild(i).GetComponent<MiniGameWallSlot>();
	}

	static string[] Texts(params TextMesh[] texts)
	{
		return Array.ConvertAll(texts, t => t.text);
	}

	/// <summary>The player grips a hold and lets go: the tracker starts its clock.</summary>
	void StartClock()
	{
		// Each state holds for its own frame, so the grip and the release fall on separate frames.
		player.isGrip = true;
		Host.Frame(dt);
		player.isGrip = false;
		Host.Frame(dt);
	}

	[Fact]
	public void AutoWallScoresEachBrokenItemUntilTheClockRunsOut()
	{
		Scene(0, MiniGameScoreBoard.ScoreType.POINTS, true, AutoWall);
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Tap(cam, board.resetItem);
		Assert.False(SharedInfo.centralUpdate.IsPaused());
		// Straight after the reset: score "00", count "0 left" and 30 s on the clock.
		Assert.Equal(new[] { "00", "0 left", "0:30" }, Texts(board.score, board.count, board.time));
		Assert.True(b0.buttonAnim.IsPlaying("Release") && b0.buttonRender.sharedMaterial == on);

		b0.button.isGrip = true;
		Host.Frame(dt);
		Assert.True(b0.isLock() && b0.buttonRender.sharedMaterial == off);
		// Both items must spawn before the count reads "2 left"; the button unlocks once they are
		// on the wall.
		RunUntil(() => board.count.text == "2 left", 20, dt);
		Assert.False(b0.isLock());
		for (int i = 0; i < 2; i++)
		{
			Assert.Equal(Slot(i).wallSpot.position, items[i].transform.position);
			Assert.Equal(MiniGameWallSlot.WallSlotStatus.BREAK, Slot(i).status);
		}

		StartClock();
		for (int i = 0; i < 2; i++)
		{
			// The lambda reads i while RunUntil runs inside the same iteration, so it checks the
			// slot just hit. The score goes "01", then "02", and each broken item is parked.
			Hit(items[i]);
			RunUntil(() => Slot(i).status == MiniGameWallSlot.WallSlotStatus.EMPTY, 5, dt);
			Assert.Equal("0" + (i + 1), board.score.text);
			Assert.Equal(parked, items[i].transform.position);
		}
		RunUntil(() => b0.buttonRender.sharedMaterial == on, 10, dt);
		Assert.Equal("0 left", board.count.text);
		// B0 pops up under the player, who is boosted up off it.
		Assert.Equal(new Vector3(0, 5.5f, 0), player.motion.velocity);
		b0.button.isGrip = false;

		// The clock counts down from 0:30; by 0:04 the clock material is already off.
		RunUntil(() => board.time.text == "0:04", 1000, dt);
		Assert.Same(off, board.clock.State.sharedMaterial);
		// Running out of time plays the fail sound once and pauses the loop. The score of 2 is
		// saved, logged and posted as the high score, and the credits are 2 × 3 = 6.
		RunUntil(() => fail.mySource.plays == 1, 200, dt);
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Assert.Equal(2, PlayerPrefs.GetInt("MiniGame-HighScore0"));
		Assert.True(Logged("New-High-Score! 2"));
		Assert.Equal(new long[] { 2 }, GameCenterBinding.scores["minigame.autowall"]);
		Assert.True(SharedInfo.sharedSettings.rewards.newHighScore.enabled && reward.myConfirm.showMe);
		Assert.Equal(new[] { "Mini 0", "6", "2" }, Texts(reward.title, reward.creditText, board.highScore));
		// QuickDeath: the hurt and death voices play (two clips each), the player respawns and the clock is back at 0.
		Assert.Equal(4, SharedInfo.sharedSettings.playerAudio.ouch.mySource.plays);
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
		Assert.True(wall.IsSpawning() && b0.isLock());
		Assert.Equal("0 left", board.count.text);

		held.isGrip = false;
		RunUntil(() => board.count.text == "2 left", 10, dt);
		Assert.Equal(Slot(0).wallSpot.position, items[0].transform.position);

		// The clock never started in this test, so the broken item empties its slot and is parked,
		// but the score stays "00".
		Hit(items[0]);
		RunUntil(() => board.count.text == "1 left", 10, dt);
		Assert.Equal("00", board.score.text);
		Assert.Equal(MiniGameWallSlot.WallSlotStatus.EMPTY, Slot(0).status);
		Assert.Equal(parked, items[0].transform.position);
	}

	[Fact]
	public void AnAutoWallStartedBeforeItsButtonLocksIt()
	{
		Scene(0, MiniGameScoreBoard.ScoreType.POINTS, true, delegate {
			wall = Wall(null, 3, 2, out items);
			MiniGameAutoWall auto = Add<MiniGameAutoWall>("AutoWall");
			auto.scoreBoard = board;
			auto.wall = wall;
			auto.failAudio = fail;
			// b0 is assigned inside the array initializer. Right after Scene the button is already
			// locked and unlit, with no reset tapped.
			auto.buttons = new MiniGameButton[] { b0 = Push("B0") };
		});
		Assert.True(b0.isLock() && b0.buttonRender.sharedMaterial == off);
	}

	[Fact]
	public void ThreeLimitedItemsFillAWall()
	{
		MiniGameWallSpotable[] spots = new MiniGameWallSpotable[3];
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			wall = Add<MiniGameWall>("Wall");
			wall.slotParent = Point("Slots", wall.transform, 0, 0);
			wall.spotParent = Point("Spots", wall.transform, 0, 0);
			wall.hideSpot = Point("Hide", null, 20, -20);
			for (int i = 0; i < 3; i++)
			{
				// Three slots stacked at y 5, 8 and 11, each using its own transform as its wall
				// spot. All spots are LIMITED and keep the default side.
				MiniGameWallSlot slot = At<MiniGameWallSlot>("Slot", wall.slotParent, 1, 5 + 3 * i);
				slot.wallSpot = slot.transform;
				spots[i] = At<MiniGameWallSpotable>("S" + i, wall.spotParent, 0, 0);
				spots[i].statusType = MiniGameWallSlot.WallSlotStatus.LIMITED;
			}
		});
		// As a mini-game starts its wall: set up, then a round.
		wall.SetupWall();
		// SetupWall runs before Reset; five frames are enough for all three spots to be placed.
		wall.Reset();
		Host.Frames(5, dt);
		Assert.True(Array.TrueForAll(spots, spot => spot.spotted));
	}

	/// <summary>
	/// Checks the crates thrown: each draw of a wave is new, so a side or bottom point takes one crate at most, the
	/// centre (draws 1 and 5) two.
	/// </summary>
	static void Wave(FallingBreakable[] crates, Transform[] points, int count)
	{
		// Indices follow the order of points: L, C, R, BL, BR. A crate that is neither parked nor
		// on a point gives FindIndex -1, and the indexing throws, which fails the test.
		int[] per = new int[5];
		foreach (FallingBreakable crate in crates)
			if (crate.transform.position != parked)
				per[Array.FindIndex(points, p => p.position == crate.transform.position)]++;
		Assert.Equal(count, per[0] + per[1] + per[2] + per[3] + per[4]);
		Assert.True(per[0] <= 1 && per[1] <= 2 && per[2] <= 1 && per[3] <= 1 && per[4] <= 1);
	}

	[Fact]
	public void NinjaThrowsAWaveOnceTheWallIsGrippedAndFailsWhenThePlayerFalls()
	{
		MiniGameNinja ninja = null;
		FallingBreakable[] crates = new FallingBreakable[5];
		Transform[] points = null;
		BoxCollider pit = null;
		Scene(1, MiniGameScoreBoard.ScoreType.POINTS, true, delegate {
			wall = Wall(null, 3, 0, out items);
			ninja = Add<MiniGameNinja>("Ninja");
			points = new Transform[] { ninja.left = Point("L", null, 2, 4), ninja.center = Point("C", null, 5, 4), ninja.right = Point("R", null, 8, 4), ninja.bottomLeft = Point("BL", null, 2, 0), ninja.bottomRight = Point("BR", null, 8, 0) };
			ninja.scoreBoard = board;
			ninja.pull = Push("Pull");
			ninja.wall = wall;
			ninja.failAudio = fail;
			ninja.difficultySettings = new MiniGameNinjaDifficulty[] { new MiniGameNinjaDifficulty() };
			ninja.difficultySettings[0].numberOfSpawns = 5;
			for (int i = 0; i < crates.Length; i++)
			{
				crates[i] = Make("Crate", typeof(Rigidbody), typeof(Attackable)).AddComponent<FallingBreakable>();
				crates[i].doesXplode = crates[i].fuseOnStart = true;
				crates[i].fuseLength = 0.5f;
				crates[i].transform.position = parked;
				// Integer division gives crates 0 to 3 difficulty 0 and crate 4 difficulty 1,
				// which is why only four are thrown.
				crates[i].difficulty = i / 4;
			}
			pit = At<BoxCollider>("Pit", null, 5, -40);
			// The pit forwards its trigger to the Ninja game; the player entering it ends the
			// round.
			pit.gameObject.AddComponent<RemoteTrigger>().recieverObject = ninja;
		});
		Tap(cam, board.resetItem);
		StartClock();
		// The pull button locks once the round is under way.
		RunUntil(() => ninja.pull.isLock(), 20, dt);
		// Through the loop's slow passes, every parked crate stays asleep and off the count.
		for (int i = 0; i < 12; i++)
		{
			Host.Frame(dt);
			Assert.Equal("0 left", board.count.text);
		}
		Wave(crates, points, 0);

		Slot(0).wallSpot.GetComponent<Gripable>().isGrip = true;
		// Five draws, but crate 4 is above the wall's difficulty.
		RunUntil(() => board.count.text == "4 left", 20, dt);
		Wave(crates, points, 4);
		Assert.Equal(parked, crates[4].transform.position);
		Assert.False(ninja.pull.isLock());
		// One point per thrown crate takes the score to "04".
		RunUntil(() => board.score.text == "04", 30, dt);

		Host.Enter(pit, player.collider);
		Assert.Equal(1, fail.mySource.plays);
		Wave(crates, points, 0);
		Assert.True(SharedInfo.centralUpdate.IsPaused());
		Assert.Equal(4, PlayerPrefs.GetInt("MiniGame-HighScore1"));
		// A high score of 4 at level 1 credits 4 × 2 = 8.
		Assert.Equal(new[] { "Mini 1", "8" }, Texts(reward.title, reward.creditText));
	}

	[Fact]
	public void EndlessRecyclesASectionEachWayAndItsWallTakesTheNewHeightsDifficulty()
	{
		ModularBackground modular = null;
		Transform[] sections = new Transform[3];
		MiniGameEndless endless = null;
		BoxCollider eye = null;
		Scene(2, MiniGameScoreBoard.ScoreType.DISTANCE, false, delegate {
			modular = Add<ModularBackground>("Background");
			modular.moduleHeight = 10;
			modular.backgroundHeight = 60;
			modular.Top = Point("Top", null, 0, 0);
			modular.Bottom = Point("Bottom", null, 0, 0);
			for (int i = 0; i < 3; i++)
				sections[i] = Point("Section", null, 0, 0);
			modular.MiddleSections = sections;
			RemoteTrigger top = At<RemoteTrigger>("TopTrigger", null, 0, 0), bottom = At<RemoteTrigger>("BottomTrigger", null, 0, 0);
			top.recieverObject = bottom.recieverObject = modular;
			top.id = 1;
			modular.TopTriggerCollider = top.gameObject.AddComponent<SphereCollider>();
			modular.BottomTriggerCollider = bottom.gameObject.AddComponent<SphereCollider>();
			endless = Add<MiniGameEndless>("Endless");
			// Walls sit on sections 0 and 2, so moving a section carries its wall, and both walls
			// hold no items.
			endless.walls = new MiniGameWall[] { Wall(sections[0], 0, 0, out items), Wall(sections[2], 0, 0, out items) };
			endless.modular = modular;
			endless.scoreBoard = board;
			endless.heightPerDifficulty = 10;
			endless.failAudio = fail;
			endless.chaserStart = Point("Start", null, 5, -10);
			endless.chaser = Point("Chaser", null, 5, -10);
			eye = At<BoxCollider>("Eye", null, 50, 0);
		});
		Func<float[]> state = delegate {
			return new float[] { sections[0].position.y, modular.BottomTriggerCollider.transform.position.y, modular.TopTriggerCollider.transform.position.y, endless.walls[0].difficulty };
		};
		// The values are section 0's y, the bottom trigger's y, the top trigger's y and wall 0's
		// difficulty. Difficulty tracks height over heightPerDifficulty 10: section 0 at 10 gives
		// 1 and at 40 gives 4, and wall 1 reads 3.
		float[] start = { 10, 10, 30, 1 }, up = { 40, 20, 40, 4 };
		Assert.Equal(start, state());
		Assert.Equal(3, endless.walls[1].difficulty);
		// The eye is not yet tagged as the main camera, so the top trigger leaves everything as it
		// was.
		Host.Enter(modular.TopTriggerCollider, eye);
		Assert.Equal(start, state());
		// The camera at the top trigger lifts the lowest section, with its wall, to the top, once; at the bottom it
		// brings it back, once.
		eye.tag = "MainCamera";
		// Two entries at the top give "up" both times, since the lift happens once; then two at
		// the bottom return to "start", also once.
		for (int i = 0; i < 4; i++)
		{
			Host.Enter(i < 2 ? modular.TopTriggerCollider : modular.BottomTriggerCollider, eye);
			Host.Frame(dt);
			Assert.Equal(i < 2 ? up : start, state());
		}
	}
}
