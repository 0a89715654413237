using UnityEngine;
using Xunit;
using FxType = AudioEffect.AudioEffectType;

/// <summary>J14 HUD and results.</summary>
public class HudTests : Game
{
	StatHelperDisplay hud;
	StatHelperComplete card;
	NinjaController player;
	BoxCollider p;
	/// <summary>
	/// gates and spots share an index with the loop in Level.
	/// </summary>
	Gate[] gates = new Gate[3];
	BoxCollider[] spots = new BoxCollider[3];
	/// <summary>
	/// Sources behind the CLOCK, THUD and SPLODE effects. The card is set to use THUD for a star
	/// and SPLODE for completion.
	/// </summary>
	AudioSource clock, star, starComplete;
	/// <summary>
	/// The HUD and the card share these two instances, so tests compare sharedMaterial by reference
	/// to tell on from off.
	/// </summary>
	Material off = new Material(Shader.Find("off")), on = new Material(Shader.Find("on"));

	/// <summary>The J13 level (gates at y 0, 10, 20; coins at y 5, 6, 15), HUD, card and report; frame 1.</summary>
	void Level(System.Action extra)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<EffectMarket>("Effects");
			Add<AudioMarket>("Audio");
			clock = Sfx(FxType.CLOCK);
			star = Sfx(FxType.THUD);
			starComplete = Sfx(FxType.SPLODE);
			Add<DebrisMarket>("Debris");
			DebrisBurst burst = Add<DebrisBurst>("Burst");
			burst.burstMeshes = new Transform[0];
			burst.isAwake = false;
			Add<CoinMarket>("Coins").pitchSequence = new[] { 1f };
			for (int i = 0; i < 3; i++)
			{
				Add<Coin>("Coin" + i);
				gates[i] = Gate("G" + i, 10 * i);
				spots[i] = Make("Spot" + i, typeof(BoxCollider), typeof(ReActivateMe), typeof(CoinSpot)).GetComponent<BoxCollider>();
				// Spots at y 5 and 6 lie between gates 0 and 1, and the spot at y 15 lies between
				// gates 1 and 2.
				spots[i].transform.position = new Vector3(2, new[] { 5, 6, 15 }[i], 0);
			}
			p = Add<BoxCollider>("P");
			p.tag = "Player";

			card = Add<StatHelperComplete>("Card");
			card.elapsedComplete = Text("CardTime");
			card.coinsComplete = Text("CardCoins");
			card.gateName = Text("CardName");
			card.stars = new Renderer[] { Add<MeshRenderer>("S1"), Add<MeshRenderer>("S2"), Add<MeshRenderer>("S3") };
			card.reset = Add<MeshRenderer>("Reset");
			card.myBroker = card.gameObject.AddComponent<InterfaceBroker>();
			card.bonusRenderer = new Renderer[] { Add<MeshRenderer>("Bonus") };
			card.bonus = card.bonusRenderer[0].transform;
			card.bonus.position = new Vector3(3, 3, 0);
			card.audioEffect = FxType.THUD;
			card.audioEffectComplete = FxType.SPLODE;
			card.gateCompleteEvent = Add<RomperEvent>("GateEvent");
			// It is repeatable because the first test completes two gates in a row.
			card.gateCompleteEvent.lifeLength = 2;
			card.gateCompleteEvent.repeatable = true;
			ReportCard report = Add<ReportCard>("Report");
			report.myEvent = card.gateCompleteEvent;
			report.gateReportStat = card;
			report.start = report.gateReport = report.transform;
			SoundTrack music = Add<SoundTrack>("Music");
			music.loops = new StartLoop[0];
			Add<SoundTrackProgression>("Progression").mySoundtrack = music;

			hud = Add<StatHelperDisplay>("Hud");
			hud.elapsedDisplay = Text("Elapsed");
			hud.coinsDisplay = Text("CoinsShown");
			hud.starDisplay = Text("Stars");
			card.off = hud.off = off;
			card.on = hud.on = on;
			player = PlayerStandIn();
			if (extra != null)
				extra();
		});
		// One frame runs start-up before a test begins.
		Host.Frame(0.25f);
	}

	/// <summary>A gate with gripable doors and a spawn; those above y 0 are portals (complete on contact).</summary>
	static Gate Gate(string name, float y)
	{
		Gate gate = Make(name, typeof(BoxCollider), typeof(OffSwitch), typeof(Gate)).GetComponent<Gate>();
		gate.transform.position = new Vector3(0, y, 0);
		gate.offswitch = gate.GetComponent<OffSwitch>();
		gate.leftGate = Door(gate);
		gate.rightGate = Door(gate);
		gate.meshSwaps = new MeshSwap[0];
		gate.magnets = new Collider[0];
		gate.spawnPoint = Add<SpawnPoint>(name + "Spawn");
		// Gates above y 0 are portals, so entering gates[1] or gates[2] completes the gate below
		// it.
		gate.isPortal = y > 0;
		gate.portalParticle = gate.gameObject.AddComponent<ParticleEmitter>();
		gate.portalCollider = gate.collider;
		return gate;
	}

	static Transform Door(Gate gate)
	{
		Gripable door = Add<Gripable>("Door");
		door.gripHold = new GameObject("Hold").transform;
		door.gripHold.parent = door.transform;
		return door.transform;
	}

	/// <summary>
	/// Registers an AudioEffect of the given type with a 0.1 s clip and returns its source, so a
	/// test can count plays.
	/// </summary>
	static AudioSource Sfx(FxType type)
	{
		AudioEffect effect = Add<AudioEffect>(type.ToString());
		effect.type = type;
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		effect.mySource.clip = new AudioClip(type.ToString(), 0.1f);
		return effect.mySource;
	}

	/// <summary>
	/// The MeshRenderer gives the text a renderer whose sharedMaterial tests can read.
	/// </summary>
	static TextMesh Text(string name)
	{
		TextMesh text = Add<TextMesh>(name);
		text.gameObject.AddComponent<MeshRenderer>();
		return text;
	}

	/// <summary>As the loader would start a run at gate `idx`; the player's grip and release start the clock.</summary>
	void StartRun(StatisticTracker.LevelType type, int idx)
	{
		StatisticTracker.currentLevel = 2;
		StatisticTracker.levelType = type;
		StatisticTracker.currentGateIdx = idx;
		StatisticTracker.SetGate(SharedInfo.verticalGating.GetGate(idx));
		GripAndRelease();
	}

	/// <summary>
	/// Two 0.25 s frames: one gripping, then one released.
	/// </summary>
	void GripAndRelease()
	{
		player.isGrip = true;
		Host.Frame(0.25f);
		player.isGrip = false;
		Host.Frame(0.25f);
	}

	[Fact]
	public void TheHudCountsDownParAndTheCardRatesTheGateWithStars()
	{
		Level(null);
		Assert.Equal("1", hud.coinsDisplay.text);
		StartRun(StatisticTracker.LevelType.GATED, 0);
		// The HUD counts down from 0:10.0. After 3 s it shows 0:07.0.
		Assert.Equal("0:10.0", hud.elapsedDisplay.text);
		Assert.Same(on, hud.elapsedDisplay.renderer.sharedMaterial);
		Host.Enter(spots[0], p);
		Host.Frame(0.25f);
		Host.Enter(spots[1], p);
		Assert.Equal("3", hud.coinsDisplay.text);
		Host.Frames(12, 0.25f);
		Assert.Equal("0:07.0", hud.elapsedDisplay.text);
		Assert.True(card.hidden);

		// The portal at y 10 completes gate 0 at 3.25 s: the card, the HUD's time left, the 3-star bonus.
		Host.Enter(gates[1].collider, p);
		// Thirteen frames give 3.25 s, shown as 0:03.2, and the HUD shows 10 − 3.25 = 6.75 as
		// 0:06.7, so tenths are cut, not rounded.
		Assert.Equal("0:03.2", card.elapsedComplete.text);
		// Both spots between gates 0 and 1 were taken.
		Assert.Equal("2/2", card.coinsComplete.text);
		Assert.Equal("Noctu Temple - 1", card.gateName.text);
		Assert.Equal("0:06.7", hud.elapsedDisplay.text);
		Assert.Equal("6", hud.coinsDisplay.text);
		Assert.Same(off, hud.elapsedDisplay.renderer.sharedMaterial);
		Assert.False(card.stars[0].enabled || card.bonusRenderer[0].enabled);

		// The report reveals the stars as its event runs down: 0.75, 0.5, then 0.375 with the bonus.
		Host.Frames(2, 0.25f);
		Assert.True(card.stars[0].enabled);
		Assert.False(card.stars[1].enabled);
		Host.Frames(3, 0.25f);
		Assert.True(card.stars[2].enabled && card.bonusRenderer[0].enabled);
		// With three stars shown, THUD has played twice and SPLODE once, at the bonus's position.
		Assert.Equal(2, star.plays);
		Assert.Equal(1, starComplete.plays);
		Assert.Equal(card.bonus.position, starComplete.transform.position);

		// Gate 1 under par without its coin: 2 stars, no bonus; the report ends on the reset button.
		GripAndRelease();
		Host.Frames(6, 0.25f);
		Host.Enter(gates[2].collider, p);
		// The spot at y 15 was not taken, so gate 1 shows 0/1 and the HUD count stays at 6.
		Assert.Equal("0/1", card.coinsComplete.text);
		Assert.Equal("6", hud.coinsDisplay.text);
		Host.Frames(6, 0.25f);
		Assert.True(card.stars[1].enabled && card.reset.enabled && card.myBroker.isActive);
		Assert.False(card.stars[2].enabled || card.bonusRenderer[0].enabled || card.hidden);

		// A respawn at gate 0: the HUD shows the stars saved for it.
		gates[0].spawnPoint.Respawn();
		// Gate 0 earned three stars, shown as "***".
		Assert.Equal("***", hud.starDisplay.text);
	}

	[Fact]
	public void AddTimeGivesTimeBackOnlyToThePlayerAndTheCountdownStopsAtZero()
	{
		AddTime pickup = null;
		BoxCollider crate = null;
		Level(delegate {
			pickup = Make("Hourglass", typeof(BoxCollider), typeof(ReActivateMe), typeof(AddTime)).GetComponent<AddTime>();
			pickup.transform.position = new Vector3(4, 7, 0);
			pickup.timeReduction = 2;
			pickup.activateMe = pickup.GetComponent<ReActivateMe>();
			crate = Add<BoxCollider>("Crate");
		});
		StartRun(StatisticTracker.LevelType.GATED, 0);
		// Thirteen frames give 3.25 s. A Player touch then takes 2 s off, giving 1.25.
		Host.Frames(13, 0.25f);
		Host.Enter(pickup.collider, crate);
		Assert.Equal(3.25f, StatisticTracker.elapsed);
		Host.Enter(pickup.collider, p);
		Assert.Equal(1.25f, StatisticTracker.elapsed);
		Host.Frame(0.25f);
		// One frame later the elapsed time is 1.5, and 10 − 1.5 shows as 0:08.5.
		Assert.Equal("0:08.5", hud.elapsedDisplay.text);
		Host.Enter(pickup.collider, p);
		// A second touch leaves the time unchanged.
		Assert.Equal(1.5f, StatisticTracker.elapsed);

		// Under 3 s left the clock ticks once; past par the countdown holds at zero.
		Host.Frames(40, 0.25f);
		// Forty frames add 10 s, which makes 11.5, past par, and the clock sound has played once.
		Assert.Equal("0:00.0", hud.elapsedDisplay.text);
		Assert.Equal(1, clock.plays);
		// Past a minute it counts the whole time, and so does the gate's end.
		Host.Frames(220, 0.25f);
		// 220 more frames add 55 s, and the display still holds at zero, also after the gate ends.
		Assert.Equal("0:00.0", hud.elapsedDisplay.text);
		Host.Enter(gates[1].collider, p);
		Assert.Equal("0:00.0", hud.elapsedDisplay.text);
	}

	[Fact]
	public void ATimeTrialClockCountsUpPastAMinuteAndItsCardShowsTheRun()
	{
		StatHelperTimeTrails trial = null;
		Level(delegate {
			gates[2].endTimeTrail = true;
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			shared.rewards = Add<RewardsManager>("Rewards");
			shared.rewards.timeTrialGoals = new[] { 60 };
			shared.rewards.newHighScore = Add<MeshRenderer>("NewHighScore");
			trial = Add<StatHelperTimeTrails>("TrialCard");
			trial.elapsedComplete = Text("TrialTime");
			trial.gateName = Text("TrialName");
			trial.elapsedBest = Text("Best");
			trial.goal = Text("Goal");
			trial.goalName = Text("GoalName");
			trial.timeTrailEvent = Add<RomperEvent>("TrialEvent");
			trial.timeTrailEvent.lifeLength = 1;
		});
		StartRun(StatisticTracker.LevelType.TIMETRAIL, 1);
		// 302 frames of 0.25 s are 75.5 s, and the clock shows minutes once past 60.
		Host.Frames(302, 0.25f);
		Assert.Equal("1:15.0", hud.elapsedDisplay.text);

		// The end portal: the card with this run, the saved best and the rewards' goal; no gate card.
		Host.Enter(gates[2].collider, p);
		// The run's 75.5 s show as 1:15.5, while the best shows whole seconds and the goal of 60
		// shows as 1:0.
		Assert.Equal("1:15.5", trial.elapsedComplete.text);
		Assert.Equal("Noctu Temple", trial.gateName.text);
		Assert.Equal("1:15", trial.elapsedBest.text);
		Assert.Equal("Credit Reward", trial.goalName.text);
		Assert.Equal("1:0", trial.goal.text);
		// The end portal of a time trial leaves the gate card's time empty.
		Assert.Equal("", card.elapsedComplete.text);
	}

	[Fact]
	public void AMiniGameButtonShowsOnlyItsEntryOnThePanel()
	{
		StatHelperMinigame panel = null;
		PopulateMinigame play = null;
		Camera cam = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			// Each line gives a product name and a price, so MiniGame.1 costs 200.
			Add<VirtualProductManager>("Store").virtualProducts = new TextAsset("MiniGame.0,300,A,a,0,L\nMiniGame.1,200,B,b,0,L");
			panel = Add<StatHelperMinigame>("Panel");
			panel.playMe = new VirtualPurchaseItem[2];
			for (int i = 0; i < 2; i++)
			{
				panel.playMe[i] = Make("Entry" + i, typeof(UserInterfaceTouch), typeof(VirtualPurchaseItem)).GetComponent<VirtualPurchaseItem>();
				panel.playMe[i].productName = "MiniGame." + i;
				panel.playMe[i].priceLabel = Add<TextMesh>("Price" + i);
				panel.playMe[i].displayProduct = new GameObject("Product" + i);
			}
			play = Button("Play1", new Vector3(0, 0, 10)).AddComponent<PopulateMinigame>();
			play.minigame = panel;
			play.miniIdx = 1;
			cam = MenuInput(false);
		});
		Host.Frame(0.25f);
		// Tapping the button for index 1 shows entry 1 with its product and price and hides entry
		// 0.
		Tap(cam, play);
		Assert.False(panel.playMe[0].gameObject.active);
		Assert.True(panel.playMe[1].gameObject.active && panel.playMe[1].displayProduct.active);
		Assert.Equal("200", panel.playMe[1].priceLabel.text);
	}
}
