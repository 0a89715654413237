/*
 * Tests coin rewards and unlocks in scenes built by Scene. Scene sets up the shared settings, a
 * RewardsManager with eight time-trial goals and payouts, and a MenuActionReward whose credits a
 * MenuConfirm pop-up pays out when its Confirm button is tapped. It also adds a one-row product
 * list and a menu camera. Each test adds its own objects through Scene's callback, then drives the
 * game with Host frames, collider entries and taps. It checks the results in PlayerPrefs, the log
 * and the reward texts.
 */
using UnityEngine;
using Xunit;

/// <summary>J16 rewards and unlocks.</summary>
public class RewardsTests : Game
{
	/// <summary>
	/// These fields are assigned inside Scene's build delegate, so they stay null until a test has
	/// called Scene.
	/// </summary>
	RewardsManager rewards;
	MenuActionReward reward;
	MenuConfirm popup;
	GameObject confirm;
	Camera cam;

	/// <summary>Base with the shared rewards, their confirm pop-up, the product manager and the menu input.</summary>
	void Scene(float dt, System.Action more)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.SHIP, false);
			Add<TintGroupManager>("Tints");
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			rewards = shared.rewards = Add<RewardsManager>("Rewards");
			// Goals and payouts line up by index with the trial number, so trial 3 has a goal of
			// 90 s and pays 30 coins.
			rewards.timeTrialGoals = new int[] { 60, 60, 60, 90, 90, 120, 120, 120 };
			rewards.timeTrialRewards = new int[] { 20, 20, 20, 30, 30, 40, 40, 40 };
			rewards.newHighScore = Add<MeshRenderer>("NewHighScore");
			reward = rewards.gameObject.AddComponent<MenuActionReward>();
			reward.title = Add<TextMesh>("Title");
			reward.creditText = Add<TextMesh>("Credits");
			popup = reward.myConfirm = Add<MenuConfirm>("Popup");
			popup.hide = popup.show = popup.transform;
			popup.confirmAction = reward;
			// Confirm sits at x 100, and the camera is moved to x 100 once built, so taps from
			// that camera can reach it.
			confirm = Button("Confirm", new Vector3(100, 0, 5));
			popup.confirm = confirm.GetComponent<UserInterfaceTouch>();
			Add<VirtualProductManager>("Products").virtualProducts = new TextAsset("MiniGame.AutoWall,300,Auto Wall,Climb,0,Locked");
			// The test's own objects are built after the pop-up and reward exist and before the
			// menu camera, all in the same scene.
			more();
			cam = MenuInput(false);
			cam.transform.position = new Vector3(100, 0, 0);
		});
		// One frame starts everything built. Callers pass the step they use later: 0.25 s or 0.3
		// s.
		Host.Frame(dt);
	}

	[Fact]
	public void ATimeTrialUnderItsGoalPaysFromThePopup()
	{
		Gate[] gates = new Gate[2];
		NinjaController player = null;
		BoxCollider hero = null;
		Scene(0.25f, delegate {
			Add<AudioMarket>("Audio");
			SoundTrack track = Add<SoundTrack>("Track");
			track.loops = new StartLoop[0];
			track.gameObject.AddComponent<SoundTrackProgression>().mySoundtrack = track;
			for (int i = 0; i < 2; i++)
				gates[i] = Portal(i * 10);
			EndTrial(gates[1]);
			StatHelperTimeTrails card = Add<StatHelperTimeTrails>("Card");
			// All five card texts share one TextMesh, so they overwrite each other. This test
			// reads none of them.
			card.elapsedComplete = card.gateName = card.elapsedBest = card.goal = card.goalName = Add<TextMesh>("Text");
			card.timeTrailEvent = Add<RomperEvent>("CardEvent");
			hero = Add<BoxCollider>("Hero");
			hero.tag = "Player";
			player = PlayerStandIn();
		});
		// The menu's SetLevelInfo picked the second Salty Sprocket trial (trial 3: goal 90 s, 30 coins).
		StatisticTracker.levelType = StatisticTracker.LevelType.TIMETRAIL;
		StatisticTracker.SetTimeTrial(3);
		// The balance before the first payout is 1 coin, since 31 − 30 = 1. Run 0 takes 65 s, a
		// new best under 90, and pays 30, giving 31. Run 1 takes 80 s, under the goal but not a
		// best, and pays 15, giving 46. Run 2 takes 90 s, exactly on the goal, still shows 15 but
		// pays nothing, so the balance stays 46.
		int[] runs = { 65, 80, 90 };
		string[] credits = { "30", "15", "15" };
		int[] balances = { 31, 46, 46 };
		for (int run = 0; run < 3; run++)
		{
			// The pause menu's restart reopens the end gate and resets the clock (GateNavigation.cs:159-161).
			gates[1].ResetGate();
			StatisticTracker.Reset();
			player.isGrip = true;
			Host.Frame(0.25f);
			player.isGrip = false;
			Host.Frame(0.25f);
			// The loop runs twice the run's seconds in 0.5 s frames, for example 130 frames for 65
			// s.
			for (int i = 0; i < runs[run] * 2; i++)
				Host.Frame(0.5f);
			// The hero collider entering the end gate's portal finishes the run and fills in the
			// reward title and credits.
			Host.Enter(gates[1].portalCollider, hero);
			Assert.Equal("Salty Sprocket 2", reward.title.text);
			Assert.Equal(credits[run], reward.creditText.text);
			Assert.Equal(run == 0, rewards.newHighScore.enabled);
			// On the goal or over it there is nothing to pay.
			Assert.Equal(run < 2, popup.showMe);
			Host.Frames(2, 0.25f);
			// With no pop-up showing there is no tap, so the balance must come out unchanged.
			if (run < 2)
				Tap(cam, confirm.transform);
			Assert.False(popup.showMe);
			Assert.Equal(balances[run], PlayerPrefs.GetInt("Player-coinTotal"));
		}
	}

	[Fact]
	public void AnOldPlayerIsPaidForEarlierTrialsAndStarsAfterTheMigration()
	{
		PlayerPrefs.SetInt("Player-state", 1);
		PlayerPrefs.SetInt("Player-coinTotal", 40);
		// Trial 0 in 50 s (goal 60: 20 coins), trial 4 in 1:35 (goal 90: none); two gates with three stars.
		PlayerPrefs.SetFloat("TimeTrails-sec0", 50);
		PlayerPrefs.SetInt("TimeTrails-min4", 1);
		PlayerPrefs.SetFloat("TimeTrails-sec4", 35);
		PlayerPrefs.SetInt("GateRecord-stars-0-0", 3);
		PlayerPrefs.SetInt("GateRecord-stars-3-25", 3);
		// Only the three-star records count toward the gate reward of 6 (3 + 3). This two-star
		// record adds nothing.
		PlayerPrefs.SetInt("GateRecord-stars-1-4", 2);
		RewardsRetroActive retro = null;
		Scene(0.3f, delegate {
			Add<MenuListActions>("Lists");
			MenuTint tint = Add<MenuTint>("Tint");
			tint.move = tint.start = new GameObject("Slide").transform;
			tint.stop = new GameObject("Stop").transform;
			tint.myWait = Add<AssetBundleWait>("TintWait");
			tint.highlightText = new Material((Shader)null);
			tint.highlightTextColor = new Color[1];
			retro = Add<RewardsRetroActive>("Retro");
			retro.confirmRewards = popup;
			retro.action = reward;
			retro.timeTrialReward = Add<TextMesh>("TrialReward");
			retro.gateReward = Add<TextMesh>("GateReward");
			Add<VirtualProductDeputy>("Deputy").retrowards = retro;
		});
		// After the menu's 3 s slide the migration finds an old player.
		RunUntil(() => Logged("OldPlayer"), 12, 0.3f);
		Assert.Equal("20", retro.timeTrialReward.text);
		Assert.Equal("6", retro.gateReward.text);
		// Tapping Confirm adds these 526 credits to the 40 saved coins, giving the 566 checked
		// below.
		Assert.Equal(526, reward.credits);
		Assert.True(popup.showMe);
		Assert.False(RewardsRetroActive.showMe);

		Host.Frames(2, 0.3f);
		Tap(cam, confirm.transform);
		Assert.Equal(566, PlayerPrefs.GetInt("Player-coinTotal"));
	}

	[Fact]
	public void UnlockAllOpensEveryLevelAndUnlocksOnlyRise()
	{
		PlayerPrefs.SetInt("Player-level", 2);
		PlayerPrefs.SetInt("Player-state", 1);
		// Setting this achievement to 100 is what unlocks lock −1. No other achievement is set, so
		// −2 stays locked.
		PlayerPrefs.SetInt("achievement.3.temple", 100);
		PlayerPrefs.SetInt("red", 3);
		GameObject demo = null;
		Unlock red = null;
		Scene(0.25f, delegate {
			BuildFader();
			demo = Button("Demo", new Vector3(100, 2, 5));
			demo.AddComponent<UnlockAllForDemo>();
			red = Add<Unlock>("Red");
			red.unlockName = "red";
		});
		VirtualPurchaseLock progress = SharedInfo.checkLock;
		// Player-level 2 opens lock 2, while lock 13 stays shut until the demo button is tapped.
		Assert.True(progress.IsUnlock(2));
		Assert.False(progress.IsUnlock(13));
		// Negative locks follow achievements: -1 is the Noctu Temple's three stars.
		Assert.True(progress.IsUnlock(-1));
		Assert.False(progress.IsUnlock(-2));

		// The demo unlock opens lock 13, moves Player-state to 2 and Player-level to 1, and begins
		// loading level 1, as the log shows.
		Tap(cam, demo.transform);
		Assert.True(progress.IsUnlock(13));
		Assert.Equal(2, PlayerPrefs.GetInt("Player-state"));
		Assert.Equal(1, PlayerPrefs.GetInt("Player-level"));
		Assert.True(Logged("loading:begin 1"));

		// A saved unlock level only rises.
		Assert.False(UnlockManager.IsUnlock(4, Unlock.UnlockLayer.RED));
		red.UpdateUnlock(1);
		Assert.True(UnlockManager.IsUnlock(3, Unlock.UnlockLayer.RED));
		red.UpdateUnlock(5);
		Assert.Equal(5, PlayerPrefs.GetInt("red"));
	}

	[Fact]
	public void AnUnlockCounterOfASceneLoadedAgainTakesItsLayersPlace()
	{
		// The first counter is destroyed immediately. The second RedCounter builds a fresh scene
		// whose counter must carry the update through to UnlockManager in its place.
		UnityEngine.Object.DestroyImmediate(RedCounter().gameObject);
		RedCounter().UpdateUnlock(4);
		Assert.True(UnlockManager.IsUnlock(4, Unlock.UnlockLayer.RED));
	}

	/// <summary>A scene with the RED unlock counter, started.</summary>
	static Unlock RedCounter()
	{
		Unlock red = null;
		Host.Build(delegate {
			red = Add<Unlock>("Red");
			red.unlockName = "red";
		});
		// One frame starts the counter before it is returned, so callers can call UpdateUnlock on
		// it at once.
		Host.Frame(0.1f);
		return red;
	}
}
