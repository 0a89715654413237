/*
 * Runs four achievement and Game Center scenarios: each seeds PlayerPrefs or GameCenterBinding,
 * builds a level with Level, then feeds contacts, messages and taps and asserts on saved prefs,
 * logs, reported achievements and scores, and card text. Level builds the common scene inside
 * Host.Build and then runs a quarter-second frame, so a test's own objects, added through `more`,
 * exist before that frame. The player and hero fields are set again by each Level call and are
 * used by the steps that follow it.
 */
using UnityEngine;
using Xunit;

/// <summary>J15 achievements and Game Center.</summary>
public class AchievementTests : Game
{
	NinjaController player;
	BoxCollider hero;

	/// <summary>Base, the tints, the markets and sound, the player; `more` adds the job's part.</summary>
	void Level(VerticalGating.GateType type, System.Action more)
	{
		// more() is called last, so a test's additions find the base, markets, soundtrack, hero
		// and player already in place.
		Host.Build(delegate {
			BuildBase(type, false);
			Add<TintGroupManager>("Tints");
			Add<AudioMarket>("Audio");
			Add<EffectMarket>("Effects");
			SoundTrack track = Add<SoundTrack>("Track");
			track.loops = new StartLoop[0];
			track.gameObject.AddComponent<SoundTrackProgression>().mySoundtrack = track;
			hero = Add<BoxCollider>("Hero");
			hero.tag = "Player";
			player = PlayerStandIn();
			more();
		});
		Host.Frame(0.25f);
	}

	[Fact]
	public void AchievementsAreSavedAndReportedWhenTheLevelChanges()
	{
		// 998 in the bank: the two coin spots below must take it to exactly 1000, the total
		// asserted at the end.
		PlayerPrefs.SetInt("Player-coinTotal", 998);
		PlayerPrefs.SetInt("Player-level", 4);
		PlayerPrefs.SetInt("Player-state", 1);
		// Only this test sets available and calls initGameCenter; the second calls neither and
		// expects the binding to receive no achievements.
		GameCenterBinding.available = true;
		BoxCollider[] spots = new BoxCollider[2];
		Level(VerticalGating.GateType.FOREST, delegate {
			Add<CoinMarket>("Coins").pitchSequence = new float[] { 1 };
			OffSwitch on = Add<OffSwitch>("On");
			for (int i = 0; i < 2; i++)
			{
				Add<Coin>("Coin" + i);
				// Each spot carries a CoinSpot wired to the shared OffSwitch, a ReActivateMe and
				// the BoxCollider passed to Host.Enter below.
				spots[i] = Make("Spot" + i, typeof(CoinSpot), typeof(ReActivateMe)).AddComponent<BoxCollider>();
				spots[i].GetComponent<CoinSpot>().offswitch = on;
			}
		});
		// AutoLoad's call, which the tracker hears once it has started.
		Messenger.Invoke("initGameCenter");
		Assert.True(GameCenterBinding.authenticated);
		Assert.Equal(1, GameCenterBinding.completionBanners);
		Assert.Equal("GameCenterListener", SocialGoals.listener.name);
		Assert.True(Logged("_cloudSync"));

		// Tanuki Forest; its two coins bring the bank to exactly 1000.
		StatisticTracker.currentLevel = 4;
		Host.Enter(spots[0], hero);
		// The flag stays false at 999 and turns true only on the second contact, at 1000.
		Assert.False(StatisticTracker.sessionCoinReward);
		Host.Enter(spots[1], hero);
		Assert.True(StatisticTracker.sessionCoinReward);

		// Leaving for level 5 is the step that saves the achievements, the coin total and the new
		// level.
		Messenger<int>.Invoke("loading:destroy", 5);
		Assert.True(Logged("RecordReward achievement.1000"));
		Assert.True(Logged("RecordReward achievement.rustbeard"));
		Assert.False(Logged("RecordReward achievement.3.forest"));
		foreach (string id in new[] { "achievement.1000", "achievement.rustbeard" })
		{
			Assert.Equal(100, PlayerPrefs.GetInt(id));
			Assert.Equal(100f, GameCenterBinding.achievements[id]);
		}
		// Exactly the two ids, each at 100, reach the binding.
		Assert.Equal(2, GameCenterBinding.achievements.Count);
		Assert.Equal(1000, PlayerPrefs.GetInt("Player-coinTotal"));
		Assert.Equal(5, PlayerPrefs.GetInt("Player-level"));
	}

	[Fact]
	public void TheRegisteredIdsAreRecordedAndKeptWithoutGameCenter()
	{
		PlayerPrefs.SetInt("Player-level", 12);
		PlayerPrefs.SetInt("Player-state", 1);
		// Portal is given 0, 10, … 150 for the sixteen gates, all entered in one pass below.
		Gate[] gates = new Gate[16];
		Level(VerticalGating.GateType.CITY, delegate {
			for (int i = 0; i < gates.Length; i++)
				gates[i] = Portal(i * 10);
		});
		// Terra-Boss Prime keeps no gate records; sixteen gates in one go are a streak.
		StatisticTracker.currentLevel = 12;
		foreach (Gate gate in gates)
			Host.Enter(gate.portalCollider, hero);

		Messenger<int>.Invoke("loading:destroy", 13);
		// Both ids are saved at 100 even though Game Center was never set up here.
		Assert.Equal(100, PlayerPrefs.GetInt("achievement.equirebot"));
		Assert.Equal(100, PlayerPrefs.GetInt("achievement.streak.10"));
		Assert.Empty(GameCenterBinding.achievements);
	}

	[Fact]
	public void ATimeTrialReportsItsScoreAndShowsTheNearestScoreToBeat()
	{
		Gate[] gates = new Gate[3];
		StatHelperTimeTrails card = null;
		Level(VerticalGating.GateType.SHIP, delegate {
			for (int i = 0; i < 3; i++)
				gates[i] = Portal(i * 10);
			// The second gate ends the trial; entering it fills the card.
			EndTrial(gates[1]);
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = Add<AssetBundleWait>("Wait");
			shared.rewards = Add<RewardsManager>("Rewards");
			// Index 3 of these goals is 90 seconds, which reads 1:30, the goal text asserted after
			// the 91-second run.
			shared.rewards.timeTrialGoals = new int[] { 60, 60, 60, 90, 90, 120, 120, 120 };
			shared.rewards.newHighScore = Add<MeshRenderer>("NewHighScore");
			card = Add<StatHelperTimeTrails>("Card");
			card.elapsedComplete = Add<TextMesh>("Elapsed");
			card.gateName = Add<TextMesh>("Name");
			card.elapsedBest = Add<TextMesh>("Best");
			card.goal = Add<TextMesh>("Goal");
			card.goalName = Add<TextMesh>("GoalName");
			card.timeTrailEvent = Add<RomperEvent>("CardEvent");
		});
		// Other players' times on the second Salty Sprocket trial, in hundredths of a second.
		foreach (long score in new long[] { 12000, 9800, 9200 })
			GameCenterBinding.reportScore(score, "timetrial.ship.1");
		Messenger.Invoke("initGameCenter");
		// The menu's SetLevelInfo picks the trial; the level's load asks for its scores.
		StatisticTracker.levelType = StatisticTracker.LevelType.TIMETRAIL;
		StatisticTracker.SetTimeTrial(3);
		SocialGoals.LoadLevel(3, StatisticTracker.GetLeaderboard(3));

		// 100 seconds is 10000 hundredths, shown as 1:40.0; of the seeded times (12000, 9800,
		// 9200) the slowest one still faster is 9800, so that player's score becomes the goal.
		Climb(player, 100);
		Host.Enter(gates[1].portalCollider, hero);
		Assert.Equal("1:40.0", card.elapsedComplete.text);
		Assert.Equal("The Salty Sprocket", card.gateName.text);
		Assert.Equal("1:40", card.elapsedBest.text);
		Assert.Equal("Player", card.goalName.text);
		Assert.Equal("9800", card.goal.text);
		Assert.Contains(10000L, GameCenterBinding.scores["timetrial.ship.1"]);
		Assert.True(gates[1].leftGate.GetComponent<Gripable>().isLocked);

		// A restart from the first gate (the pause menu's restart also resets the clock).
		Host.Enter(gates[0].portalCollider, hero);
		StatisticTracker.Reset();
		// 91 seconds is 9100, faster than every seeded time, 9200 included, so the goal falls to
		// the reward time 1:30 and the best drops from 1:40 to 1:31.
		Climb(player, 91);
		Host.Enter(gates[1].portalCollider, hero);
		Assert.Equal("1:31", card.elapsedBest.text);
		Assert.Equal("Credit Reward", card.goalName.text);
		Assert.Equal("1:30", card.goal.text);
		Assert.Contains(9100L, GameCenterBinding.scores["timetrial.ship.1"]);
	}

	[Fact]
	public void ALeaderboardButtonShowsItsBoard()
	{
		GameObject[] buttons = new GameObject[2];
		Camera cam = null;
		Level(VerticalGating.GateType.DOJO, delegate {
			for (int i = 0; i < 2; i++)
				buttons[i] = Button("Board" + i, new Vector3(100 + i * 2, 0, 5));
			buttons[0].AddComponent<OpenLeaderBoard>().leaderboardID = "timetrial.dojo";
			buttons[1].AddComponent<OpenLeaderBoard>().leaderboardID = "minigame.autowall";
			cam = MenuInput(false);
			cam.transform.position = new Vector3(101, 0, 0);
		});
		// Tapping the second button first shows the board follows the tapped button, not the order
		// the buttons were made.
		Tap(cam, buttons[1].transform);
		Assert.Equal("minigame.autowall", GameCenterBinding.shownLeaderboard);
		Tap(cam, buttons[0].transform);
		Assert.Equal("timetrial.dojo", GameCenterBinding.shownLeaderboard);
	}
}
