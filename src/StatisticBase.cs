/*
 * Defines the saved progress records read through StatisticTracker: achievements, player progress,
 * minigame high scores and time-trial bests. Each value is a player-preference item created under
 * a fixed key and loaded in Initialize, so Initialize must run before the records are read.
 * Achievement and MiniGame also report to Game Center through GameCenterBinding. A new time-trial
 * best under the bonus time triggers a product purchase.
 */
using UnityEngine;
public class Achievement {
	public string achievementID;
	/// <summary>
	/// Holds the last reported percent; IsUnlock treats exactly 100 as complete.
	/// </summary>
	public PlayerPreferenceInteger achieved; //acheived / 100

	public void Initialize(string aid) {
		this.achievementID = aid;

		achieved = new PlayerPreferenceInteger();
		achieved.CreateItem(achievementID);
		achieved.LoadItem();
	}

	public void AchievementComplete() {
		AchievementPartial(100);
	}

	/// <summary>
	/// Reports to Game Center only when it is available, but always stores and saves the percent
	/// locally.
	/// </summary>
	public void AchievementPartial(int percent) {
		if (GameCenterBinding.isGameCenterAvailable()) { GameCenterBinding.reportAchievement(achievementID, percent); }
		achieved.item = percent;
		achieved.SaveItem();
	}
}

public class AchievementArchive {
	public Achievement[ ] achievements;

	public void Initialize() {
		// Twenty slots are created but only the first fifteen get IDs; the rest keep a null ID, so
		// RecordReward never matches them.
		achievements = new Achievement[20];

		for (int i = 0; i < achievements.Length; i++) {
			achievements[i] = new Achievement();
		}

		achievements[0].Initialize("achievement.complete");
		achievements[1].Initialize("achievement.rustbeard");
		achievements[2].Initialize("achievement.horatio");
		achievements[3].Initialize("achievement.equirebot");
		achievements[4].Initialize("achievement.ranked");
		achievements[5].Initialize("achievement.5000");
		achievements[6].Initialize("achievement.1000");
		achievements[7].Initialize("achievement.500");
		achievements[8].Initialize("achievement.3.temple");
		achievements[9].Initialize("achievement.3.forest");
		achievements[10].Initialize("achievement.3.ship");
		achievements[11].Initialize("achievement.3.city");
		achievements[12].Initialize("achievement.3.complete");
		achievements[13].Initialize("achievement.cannon");
		achievements[14].Initialize("achievement.streak.10");
	}

	/// <summary>
	/// Marks every achievement whose ID equals nameIn as complete; an unknown name changes nothing.
	/// </summary>
	public void RecordReward(string nameIn) {
		Debug.Log("RecordReward " + nameIn);
		foreach (Achievement item in achievements) {
			if (nameIn.Equals(item.achievementID)) {
				item.AchievementComplete();
			}
		}
	}
}

public class StatisticPlayer: VirtualPurchaseLock{
	public PlayerPreferenceInteger level;
	public PlayerPreferenceInteger gate;
	/// <summary>
	/// Holds a PlayerState value as an integer: 0 start, 1 continue, 2 complete.
	/// </summary>
	public PlayerPreferenceInteger state;

	public PlayerPreferenceInteger cannon;
	public PlayerPreferenceInteger highestStreak;

	public PlayerPreferenceInteger gatesCompleted;

	public enum PlayerState {
		START = 		0,
		CONTINUE = 		1,
		COMPLETE =		2
	}

	public void Initialize() {
		VirtualBank.OpenForBusiness();

		level = new PlayerPreferenceInteger();
		level.CreateItem("Player-level");
		level.LoadItem();

		gate = new PlayerPreferenceInteger();
		gate.CreateItem("Player-gate");
		gate.LoadItem();

		state = new PlayerPreferenceInteger();
		state.CreateItem("Player-state");
		state.LoadItem();

		cannon = new PlayerPreferenceInteger();
		cannon.CreateItem("Player-cannon");
		cannon.LoadItem();

		highestStreak = new PlayerPreferenceInteger();
		highestStreak.CreateItem("Player-highestStreak");
		highestStreak.LoadItem();

		gatesCompleted = new PlayerPreferenceInteger();
		gatesCompleted.CreateItem("Player-gatesCompleted");
		gatesCompleted.LoadItem();
	}

	/// <summary>
	/// Resets all six saved values and the virtual bank balance.
	/// </summary>
	public void Clear() {
		VirtualBank.ClearBalance();
		level.Clear();
		gate.Clear();
		state.Clear();
		cannon.Clear();
		gatesCompleted.Clear();
		highestStreak.Clear();
	}

	/// <summary>
	/// Non-negative values are level numbers. Negative values map to achievement index -lockUntil +
	/// 7, so -1 checks index 8 and -7 checks index 14, and either unlocks only at exactly 100
	/// percent.
	/// </summary>
	public bool IsUnlock(int lockUntil) {
		if (lockUntil >= 0) { return IsLevelUnlock(lockUntil); 
		} else {
			int myA = (lockUntil * -1) + 7;
			Debug.Log(" lockUntil=" + lockUntil+ " myA=" + myA + " achievements[myAchievement].achieved=" + StatisticTracker.rewards.achievements[myA].achieved.item);
			return StatisticTracker.rewards.achievements[myA].achieved.item == 100;
		}

	}

	/// <summary>
	/// Reads StatisticTracker.player rather than this instance; a completed game or debug mode
	/// unlocks every level.
	/// </summary>
	public bool IsLevelUnlock(int level) { return StatisticTracker.player.level.item >= level || StatisticTracker.player.state.item == 2 || StatisticTracker.debug; }

	public bool IsPlayerState(PlayerState state) { return StatisticTracker.player.state.item == (int) state; }
}

public class MiniGame {
	private int levels = 3;

	public PlayerPreferenceInteger[ ] highScores;
	public string[ ] leaderboardString;

	public void Initialize() {
		highScores = new PlayerPreferenceInteger[levels];
		for (int i = 0; i < highScores.Length; i++) {
			highScores[i] = new PlayerPreferenceInteger();
			highScores[i].CreateItem("MiniGame-HighScore" + i);
			highScores[i].LoadItem();
		}

		leaderboardString = new string[levels];
		leaderboardString[0] = "minigame.autowall";
		leaderboardString[1] = "minigame.logninja";
		leaderboardString[2] = "minigame.bigwall";
	}

	/// <summary>
	/// Only a strictly higher score replaces the record and is saved and reported; an equal score
	/// returns false.
	/// </summary>
	public bool CheckHighScore(int level, int score){
		if (highScores[level].item < score) {
			highScores[level].item = score;
			highScores[level].SaveItem();
			Debug.Log("New-High-Score! " + highScores[level].item);
			GameCenterBinding.reportScore(score, leaderboardString[level]);
			return true;
		} return false;
	} 
}

public class TimeTrials {
	/// <summary>
	/// Static, so shared by every TimeTrials instance and replaced each time InitBonus runs.
	/// </summary>
	public static int[ ] bonusTime;
	public static string[ ] bonusProduct;

	public int levels = 8;

	public PlayerPreferenceFloat[ ] seconds;
	public PlayerPreferenceInteger[ ] minutes;
	public string[ ] leaderboardString;

	public void InitBonus() {
		bonusTime = new int[levels];
		bonusTime[0] = 70;
		bonusTime[1] = 70;
		bonusTime[2] = 70;
		bonusTime[3] = 70; bonusTime[4] = 70; bonusTime[5] = 70; bonusTime[6] = 70; bonusTime[7] = 70;

		bonusProduct = new string[levels];
		bonusProduct[0] = "TimeTrial.Bonus.NoctuTemple";
		bonusProduct[1] = "TimeTrial.Bonus.NoctuTemple";
		bonusProduct[2] = "TimeTrial.Bonus.NoctuTemple";
		bonusProduct[3] = "TimeTrial.Bonus.NoctuTemple"; bonusProduct[4] = "TimeTrial.Bonus.NoctuTemple"; bonusProduct[5] = "TimeTrial.Bonus.NoctuTemple"; bonusProduct[6] = "TimeTrial.Bonus.NoctuTemple"; bonusProduct[7] = "TimeTrial.Bonus.NoctuTemple";

		leaderboardString = new string[levels];
		leaderboardString[0] = "timetrial.dojo";
		leaderboardString[1] = "timetrial.forest";
		leaderboardString[2] = "timetrial.ship";
		leaderboardString[3] = "timetrial.ship.1";
		leaderboardString[4] = "timetrial.ship.2";
		leaderboardString[5] = "timetrial.city";
		leaderboardString[6] = "timetrial.city.1";
		leaderboardString[7] = "timetrial.city.2";
	}

	/// <summary>
	/// Loads each level's minutes and seconds under indexed keys, then fills the bonus tables.
	/// </summary>
	public void Initialize() {
		seconds = new PlayerPreferenceFloat[levels];
		minutes = new PlayerPreferenceInteger[levels];
		
		for (int i = 0; i < levels; i++) {
			seconds[i] = new PlayerPreferenceFloat();
			seconds[i].CreateItem("TimeTrails-sec" + i);
			seconds[i].LoadItem();
			
			minutes[i] = new PlayerPreferenceInteger();
			minutes[i].CreateItem("TimeTrails-min" + i);
			minutes[i].LoadItem();
		}

		InitBonus();
	}

	/// <summary>
	/// A stored total of 0 seconds means there is no record yet. For example, a stored 1 minute 5
	/// seconds is 65, and a new 0:58 is 58, so it replaces the record. Because 58 is under the
	/// bonus time of 70, the bonus product is then bought if it is not already purchased.
	/// </summary>
	public bool SetRecord(int lvl, float secondsIn, int minutesIn) {
		if ((minutes[lvl].item * 60) + seconds[lvl].item == 0 || (minutes[lvl].item * 60) + seconds[lvl].item > (minutesIn * 60) + secondsIn) {
			minutes[lvl].item = minutesIn;
			minutes[lvl].SaveItem();
			seconds[lvl].item = secondsIn;
			seconds[lvl].SaveItem();

			if ((minutes[lvl].item * 60) + seconds[lvl].item < bonusTime[lvl] && !SharedInfo.virtualProductManager.IsPurchasedCheck(bonusProduct[lvl])) {
				SharedInfo.virtualProductManager.Purchase(bonusProduct[lvl]);
			}

			return true;
		} return false;
	}

	/// <summary>
	/// Leaves the static bonus tables untouched.
	/// </summary>
	public void Clear() {
		for (int i = 0; i < levels; i++) {
			seconds[i].Clear();
			minutes[i].Clear();
		}
	}
}
