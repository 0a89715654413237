using UnityEngine;
using Xunit;

/// <summary>J14 HUD and results.</summary>
public class HudTests : Game
{
	StatHelperDisplay hud;
	StatHelperComplete card;
	NinjaController player;
	BoxCollider p;
	Gate[] gates = new Gate[3];
	BoxCollider[] spots = new BoxCollider[3];
	AudioSource clock, star, starComplete;
	Material off = new Material(Shader.Find("off")), on = new Material(Shader.Find("on"));

	/// <summary>The J13 level (gates at y 0, 10, 20; coins at y 5, 6, 15) with the HUD, the card and its report; frame 1 run.</summary>
	void Level(System.Action extra)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<TintGroupManager>("Tints");
			Add<EffectMarket>("Effects");
			Add<AudioMarket>("Audio");
			Sfx(AudioEffect.AudioEffectType.COLLECT);
			clock = Sfx(AudioEffect.AudioEffectType.CLOCK);
			star = Sfx(AudioEffect.AudioEffectType.THUD);
			starComplete = Sfx(AudioEffect.AudioEffectType.SPLODE);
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
				spots[i].transform.position = new Vector3(2, new[] { 5, 6, 15 }[i], 0);
				spots[i].GetComponent<CoinSpot>().collect = AudioEffect.AudioEffectType.COLLECT;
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
			card.audioEffect = AudioEffect.AudioEffectType.THUD;
			card.audioEffectComplete = AudioEffect.AudioEffectType.SPLODE;
			card.off = off;
			card.on = on;
			card.gateCompleteEvent = Add<RomperEvent>("GateEvent");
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
			hud.off = off;
			hud.on = on;
			player = PlayerStandIn();
			if (extra != null)
				extra();
		});
		Host.Frame(0.25f);
	}

	/// <summary>A gate {offswitch, gripable doors, spawn point}; those above y 0 are portals, which complete on contact.</summary>
	static Gate Gate(string name, float y)
	{
		Gate gate = Make(name, typeof(BoxCollider), typeof(OffSwitch), typeof(Gate)).GetComponent<Gate>();
		gate.transform.position = new Vector3(0, y, 0);
		gate.offswitch = gate.GetComponent<OffSwitch>();
		gate.leftGate = Door(gate, "L");
		gate.rightGate = Door(gate, "R");
		gate.meshSwaps = new MeshSwap[0];
		gate.magnets = new Collider[0];
		gate.spawnPoint = Add<SpawnPoint>(name + "Spawn");
		gate.isPortal = y > 0;
		gate.portalParticle = gate.gameObject.AddComponent<ParticleEmitter>();
		gate.portalCollider = gate.collider;
		return gate;
	}

	static Transform Door(Gate gate, string side)
	{
		Gripable door = Add<Gripable>(gate.name + side);
		door.transform.parent = gate.transform;
		door.gripHold = new GameObject("Hold").transform;
		door.gripHold.parent = door.transform;
		return door.transform;
	}

	static AudioSource Sfx(AudioEffect.AudioEffectType type)
	{
		AudioEffect effect = Add<AudioEffect>(type.ToString());
		effect.type = type;
		effect.mySource = effect.gameObject.AddComponent<AudioSource>();
		effect.mySource.clip = new AudioClip(type.ToString(), 0.1f);
		return effect.mySource;
	}

	static TextMesh Text(string name)
	{
		TextMesh text = Add<TextMesh>(name);
		text.gameObject.AddComponent<MeshRenderer>();
		return text;
	}

	/// <summary>As the loader and the player would: a gated run from gate `idx`, then a grip and a release start the clock.</summary>
	void StartRun(StatisticTracker.LevelType type, int idx)
	{
		StatisticTracker.currentLevel = 2;
		StatisticTracker.levelType = type;
		StatisticTracker.currentGateIdx = idx;
		StatisticTracker.SetGate(SharedInfo.verticalGating.GetGate(idx));
		player.isGrip = true;
		Host.Frame(0.25f);
		player.isGrip = false;
		Host.Frame(0.25f);
	}

	Material ElapsedMaterial()
	{
		return hud.elapsedDisplay.renderer.sharedMaterial;
	}

	[Fact]
	public void TheHudCountsDownParAndTheCardRatesTheGateWithStars()
	{
		Level(null);
		Assert.Equal("1", hud.coinsDisplay.text);
		Assert.Same(off, ElapsedMaterial());
		StartRun(StatisticTracker.LevelType.GATED, 0);
		Assert.Equal("", hud.starDisplay.text);
		Assert.Equal("0:10.0", hud.elapsedDisplay.text);
		Assert.Same(on, ElapsedMaterial());
		Host.Enter(spots[0], p);
		Host.Frame(0.25f);
		Host.Enter(spots[1], p);
		Assert.Equal("3", hud.coinsDisplay.text);
		Host.Frames(12, 0.25f);
		Assert.Equal(3.25f, StatisticTracker.elapsed);
		Assert.Equal("0:07.0", hud.elapsedDisplay.text);
		Assert.True(card.hidden);

		// The portal at y 10 completes gate 0: the card, the HUD's time left, the 3-star bonus.
		Host.Enter(gates[1].collider, p);
		Assert.Equal("0:03.2", card.elapsedComplete.text);
		Assert.Equal("2/2", card.coinsComplete.text);
		Assert.Equal("Noctu Temple - 1", card.gateName.text);
		Assert.Same(on, card.coinsComplete.renderer.sharedMaterial);
		Assert.Equal("0:06.7", hud.elapsedDisplay.text);
		Assert.Equal("6", hud.coinsDisplay.text);
		Assert.Same(off, ElapsedMaterial());
		Assert.False(card.stars[0].enabled || card.stars[2].enabled || card.bonusRenderer[0].enabled);

		// The report card reveals the stars as the event runs down: 0.75, 0.5, then 0.375 with the bonus.
		Host.Frames(2, 0.25f);
		Assert.True(card.stars[0].enabled);
		Assert.False(card.stars[1].enabled);
		Host.Frames(3, 0.25f);
		Assert.True(card.stars[1].enabled && card.stars[2].enabled && card.bonusRenderer[0].enabled);
		Assert.False(card.reset.enabled);
		Assert.Equal(2, star.plays);
		Assert.Equal(1, starComplete.plays);
		Assert.Equal(card.bonus.position, starComplete.transform.position);

		// Back at gate 0 (a respawn there): the HUD shows the stars just saved.
		gates[0].spawnPoint.Respawn();
		Assert.Equal("***", hud.starDisplay.text);
	}

	[Fact]
	public void AGateShortOfThreeStarsShowsTheResetButtonAndNoBonus()
	{
		Level(null);
		StartRun(StatisticTracker.LevelType.GATED, 1);
		Host.Frames(6, 0.25f);
		Assert.True(card.hidden);
		Host.Enter(gates[2].collider, p);
		Assert.Equal("0:01.5", card.elapsedComplete.text);
		Assert.Equal("0/1", card.coinsComplete.text);
		Assert.Equal("Noctu Temple - 2", card.gateName.text);
		Assert.Same(off, card.coinsComplete.renderer.sharedMaterial);
		Assert.Same(on, card.elapsedComplete.renderer.sharedMaterial);
		Assert.Equal("1", hud.coinsDisplay.text);
		Host.Frames(6, 0.25f);
		Assert.True(card.stars[0].enabled && card.stars[1].enabled);
		Assert.False(card.stars[2].enabled || card.bonusRenderer[0].enabled);
		Assert.True(card.reset.enabled);
		Assert.True(card.myBroker.isActive);
		Assert.False(card.hidden);
		Assert.Equal(2, PlayerPrefs.GetInt("GateRecord-stars-0-1"));
		Assert.Equal(0, PlayerPrefs.GetInt("GateRecord-coins-0-1"));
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
		Host.Frames(13, 0.25f);
		Host.Enter(pickup.collider, crate);
		Assert.Equal(3.25f, StatisticTracker.elapsed);
		Host.Enter(pickup.collider, p);
		Assert.Equal(1.25f, StatisticTracker.elapsed);
		Host.Frame(0.25f);
		Assert.Equal("0:08.5", hud.elapsedDisplay.text);
		// Taken once: its collider is off.
		Host.Enter(pickup.collider, p);
		Assert.Equal(1.5f, StatisticTracker.elapsed);

		// Under 3 s left the clock ticks once; past par the countdown holds at zero.
		Host.Frames(40, 0.25f);
		Assert.Equal("0:00.0", hud.elapsedDisplay.text);
		Assert.Equal(1, clock.plays);
	}
}
