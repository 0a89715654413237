/*
 * Tests for gate statistics, saved records, the reset button and old-player migration, run against
 * a level of four portal gates with coin spots between them. Level builds the scene, stores the
 * gates, spots, player and completion panel in fields, and runs one 0.25 s frame; each test then
 * climbs for a set time, touches coin spots and passes gates, and checks PlayerPrefs keys and
 * panel texts. Passing gate n records stretch n minus 1 under the key suffix "-level-stretch", and
 * scene 2 maps to level 0. xUnit makes a new instance for each test, so the fields never carry
 * over between tests.
 */
using UnityEngine;
using Xunit;

/// <summary>J13 statistics and saves.</summary>
public class StatisticsTests : Game
{
	NinjaController player;
	BoxCollider hero;
	/// <summary>
	/// Gates 0 to 3 from bottom to top; spots hold the three coin-spot colliders, filled by Level.
	/// </summary>
	Gate[] gates = new Gate[4];
	BoxCollider[] spots = new BoxCollider[3];
	StatHelperComplete complete;

	/// <summary>Portal gates at y 0, 10, 20, 30; coin spots at y 5, 6 (stretch 0) and 15 (stretch 1).</summary>
	void Level(System.Action more)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<TintGroupManager>("Tints");
			Add<AudioMarket>("Audio");
			Add<EffectMarket>("Effects");
			Add<CoinMarket>("Coins").pitchSequence = new float[] { 1 };
			// Gate 3 gets no coin spot, so stretch 2 has no coins; spot i sits at 5 + i for i 0
			// and 1, and at 15 for i 2.
			for (int i = 0; i < 4; i++)
			{
				Add<Coin>("Coin" + i);
				gates[i] = Portal(i * 10);
				if (i == 3)
					continue;
				GameObject spot = Make("Spot" + i, typeof(CoinSpot), typeof(ReActivateMe), typeof(BoxCollider));
				spot.transform.position = new Vector3(0, i == 2 ? 15 : 5 + i, 0);
				spots[i] = spot.GetComponent<BoxCollider>();
			}
			StatHelperComplete c = complete = Add<StatHelperComplete>("Complete");
			c.elapsedComplete = Make("Elapsed", typeof(MeshRenderer)).AddComponent<TextMesh>();
			c.coinsComplete = Make("CoinsDone", typeof(MeshRenderer)).AddComponent<TextMesh>();
			c.gateName = Add<TextMesh>("GateName");
			c.stars = new Renderer[] { Add<MeshRenderer>("S0"), Add<MeshRenderer>("S1"), Add<MeshRenderer>("S2") };
			c.reset = Add<MeshRenderer>("Reset");
			c.bonusRenderer = new Renderer[0];
			c.bonus = c.transform;
			c.myBroker = c.gameObject.AddComponent<InterfaceBroker>();
			// Materials built with a null shader are enough here because the tests only compare
			// them by reference.
			c.off = new Material((Shader)null);
			c.on = new Material((Shader)null);
			c.gateCompleteEvent = Add<RomperEvent>("GateEvent");
			SoundTrack track = Add<SoundTrack>("Track");
			track.loops = new StartLoop[] { new StartLoop() };
			track.loops[0].loop = new AudioClip("Loop", 30);
			track.playOnAwake = true;
			track.gameObject.AddComponent<SoundTrackProgression>().mySoundtrack = track;
			hero = Add<BoxCollider>("Hero");
			hero.tag = "Player";
			player = PlayerStandIn();
			if (more != null)
				more();
		});
		// The first 0.25 s frame runs before any test step.
		Host.Frame(0.25f);
	}

	/// <summary>Passing a gate completes the stretch below it.</summary>
	void Pass(int gate)
	{
		Host.Enter(gates[gate].portalCollider, hero);
	}

	/// <summary>
	/// Checks the three record keys saved for one stretch; key is the "-level-stretch" suffix.
	/// </summary>
	static void Saved(string key, int stars, float time, int coins)
	{
		Assert.Equal(stars, PlayerPrefs.GetInt("GateRecord-stars" + key));
		Assert.Equal(time, PlayerPrefs.GetFloat("GateRecord-time" + key));
		Assert.Equal(coins, PlayerPrefs.GetInt("GateRecord-coins" + key));
	}

	[Fact]
	public void GatesSaveStarsTimeAndCoinsAndALevelChangeSavesProgress()
	{
		PlayerPrefs.SetInt("Player-level", 2);
		PlayerPrefs.SetInt("Player-state", 1);
		PlayerPrefs.SetInt("Player-coinTotal", 50);
		// Player-level is set to 2 before the level is built; after the level change it has become
		// 3.
		Level(null);
		StatisticTracker.currentLevel = 2;

		// The bottom gate ends no stretch: it is counted, but nothing is recorded.
		Pass(0);
		// Gate 0 is counted, but it shows no elapsed time.
		Assert.Equal("", complete.elapsedComplete.text);

		// Eight seconds with both stretch-0 coins give three stars, a "0:08.0" time and "2/2",
		// with both texts set to the on material; the balance rises from 50 to 55.
		Climb(player, 8);
		Host.Enter(spots[0], hero);
		Host.Enter(spots[1], hero);
		Pass(1);
		Assert.Equal("0:08.0", complete.elapsedComplete.text);
		Assert.Equal("2/2", complete.coinsComplete.text);
		Assert.Equal("Noctu Temple - 1", complete.gateName.text);
		Assert.Same(complete.on, complete.coinsComplete.renderer.sharedMaterial);
		Assert.Same(complete.on, complete.elapsedComplete.renderer.sharedMaterial);
		Saved("-0-0", 3, 8, 2);
		Assert.Equal(55, VirtualBank.balance.item);
		Assert.Equal(0, PlayerPrefs.GetInt("Player-gate"));

		// Stretch 1 takes 12.5 s and its coin at y 15 is never touched, so it scores "0/1" and one
		// star, and Player-gate moves to 1.
		Climb(player, 12.5f);
		Pass(2);
		Assert.Equal("0:12.5", complete.elapsedComplete.text);
		Assert.Equal("0/1", complete.coinsComplete.text);
		Saved("-0-1", 1, 12.5f, 0);
		Assert.Equal(1, PlayerPrefs.GetInt("Player-gate"));
		// A death ends the streak (the player's Respawn calls this); the best is kept.
		StatisticTracker.Respawn();
		Assert.Equal(0, StatisticTracker.sessionStreak);

		// The level change saves the tracker's state: three gates passed give a streak of 3 and a
		// completed count of 3, and the saved gate index goes back to 0.
		Messenger<int>.Invoke("loading:destroy", 3);
		Assert.Equal(55, PlayerPrefs.GetInt("Player-coinTotal"));
		Assert.Equal(3, PlayerPrefs.GetInt("Player-highestStreak"));
		Assert.Equal(3, PlayerPrefs.GetInt("Player-gatesCompleted"));
		Assert.Equal(3, PlayerPrefs.GetInt("Player-level"));
		Assert.Equal(0, PlayerPrefs.GetInt("Player-gate"));
	}

	[Fact]
	public void StarsCountTheWholeTimeAndRecordsTheCoinsCollectedPerLevelAndGate()
	{
		// Earlier sessions saved one star for both stretches, with no coin.
		PlayerPrefs.SetInt("GateRecord-stars-0-0", 1);
		// Saved records are one star in 30 s for stretch 0 and one star in 40 s for stretch 1.
		PlayerPrefs.SetFloat("GateRecord-time-0-0", 30);
		PlayerPrefs.SetInt("GateRecord-stars-0-1", 1);
		PlayerPrefs.SetFloat("GateRecord-time-0-1", 40);
		Level(null);
		StatisticTracker.currentLevel = 2;

		// 1:05 against a par of 10 s, with one of the two coins: one star, but a coin more.
		Climb(player, 65);
		Host.Enter(spots[0], hero);
		Pass(1);
		Assert.Equal("1:05.0", complete.elapsedComplete.text);
		Assert.Same(complete.off, complete.elapsedComplete.renderer.sharedMaterial);
		// Stretch 0's record is replaced whole, including its slower 65 s time, because the one
		// coin beats the saved zero.
		Saved("-0-0", 1, 65, 1);

		// One star again, and no coin more than saved: not a record.
		Climb(player, 12.5f);
		Pass(2);
		// Although 12.5 s beats the saved 40 s, the star count and coin count are no better, so
		// the old record stays.
		Saved("-0-1", 1, 40, 0);

		// Tanuki Forest (scene 4) is level 1: the fourth gate completes its gate 2.
		StatisticTracker.currentLevel = 4;
		Climb(player, 4);
		// Gate 3 at level 1 saves stretch index 2 with three stars in 4 s.
		Pass(3);
		// A later session loads the records again: the Salty Sprocket's gate 1 has none.
		LevelGateRecords forest = new LevelGateRecords();
		// Records are read back fresh from PlayerPrefs, so these asserts check what was saved, not
		// the tracker's memory.
		forest.Initialize(1, 13);
		LevelGateRecords ship = new LevelGateRecords();
		ship.Initialize(2, 23);
		Assert.Equal(new[] { 3f, 4f }, new[] { forest.records[2].stars.item, forest.records[2].time.item });
		Assert.Equal(new[] { 0f, 0f }, new[] { ship.records[1].stars.item, ship.records[1].time.item });
	}

	[Fact]
	public void TheResetButtonWipesTheProgressHeldInMemory()
	{
		PlayerPrefs.SetInt("Player-level", 4);
		PlayerPrefs.SetInt("Player-coinTotal", 200);
		PlayerPrefs.SetInt("GateRecord-stars-0-0", 3);
		// Seeds progress, a gate record and a time trial so that the reset has something to wipe.
		PlayerPrefs.SetInt("TimeTrails-min3", 1);
		PlayerPrefs.SetFloat("TimeTrails-sec3", 5);
		GameObject reset = null;
		Camera cam = null;
		Level(delegate {
			BuildFader();
			// The button and the menu camera stand at x 100, apart from the level at x 0, so the
			// tap can only hit the button.
			reset = Button("Reset", new Vector3(100, 0, 5));
			reset.AddComponent<ClearPlayerPrefsUI>();
			cam = MenuInput(false);
			cam.transform.position = new Vector3(100, 0, 0);
		});
		// ToggleDebug left the debug mode on.
		StatisticTracker.debug = true;
		Host.Frame(0.25f);

		// A single tap clears the level, the records and the time trial held in memory, and it
		// turns debug off.
		Tap(cam, reset.transform);
		Assert.Equal(0, StatisticTracker.player.level.item);
		Assert.Equal(0, StatisticTracker.GetGateRecord(0, 0).stars.item);
		Assert.Equal("0:0", StatisticTracker.GetTimeTrialRecordFormatted(3));
		Assert.False(StatisticTracker.debug);

		// The fader's level change saves what the tracker holds.
		Messenger<int>.Invoke("loading:destroy", 1);
		// The saved coin total is now 1, not the seeded 200, which shows the save writes the
		// values held in memory.
		Assert.Equal(1, PlayerPrefs.GetInt("Player-coinTotal"));
	}

	[Fact]
	public void AnOldPlayerIsMigratedOnceTheMenuHasSlidIn()
	{
		PlayerPrefs.SetInt("Player-state", 1);
		PlayerPrefs.SetString("OriginalPurchase", "True");
		MenuConfirm popup = null;
		MenuWaitForMigration wait = null;
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<TintGroupManager>("Tints");
			Add<MenuListActions>("Lists");
			MenuTint tint = Add<MenuTint>("Tint");
			// The tint slides its move transform, which starts as the same object as start.
			tint.move = tint.start = new GameObject("Slide").transform;
			tint.stop = new GameObject("Stop").transform;
			tint.myWait = Add<AssetBundleWait>("Wait");
			tint.highlightText = new Material((Shader)null);
			tint.highlightTextColor = new Color[1];
			popup = Make("Migration", typeof(MenuConfirm), typeof(UserInterfaceTouch)).GetComponent<MenuConfirm>();
			popup.confirm = popup.GetComponent<UserInterfaceTouch>();
			popup.hide = popup.show = popup.transform;
			popup.gameObject.AddComponent<MenuConfirmMigration>().myMenu = popup;
			wait = Add<MenuWaitForMigration>("Play");
			wait.myRenderer = wait.gameObject.AddComponent<MeshRenderer>();
			wait.myCollider = wait.gameObject.AddComponent<BoxCollider>();
			wait.myAudio = wait.gameObject.AddComponent<PlayMenuAudio>();
			MenuAudio audio = Add<MenuAudio>("MenuAudio");
			audio.activate = audio.gameObject.AddComponent<AudioSource>();
		});
		// The slide waits 1 s, then moves for 2 s before the check.
		Host.Frames(9, 0.3f);
		Assert.False(wait.myRenderer.enabled);
		// The check must run within three more frames; it logs "OldPlayer", shows the play button
		// and the pop-up, and saves NoAds and the migration version.
		RunUntil(() => Logged("OldPlayer"), 3, 0.3f);
		Assert.True(wait.myRenderer.enabled && wait.myCollider.enabled);
		Assert.True(popup.showMe);
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.Equal("1.6", PlayerPrefs.GetString("MigrationVersion"));

		// The next visit to the menu checks again.
		Migrations.CheckMigrations();
		Assert.Equal("Migrated Player", Host.log[Host.log.Count - 1]);
	}
}
