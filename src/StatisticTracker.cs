/*
 * Tracks per-gate progress, run timing, coins and achievements through a static tracker driven by
 * Messenger events. StatisticTracker builds itself on the first "centralUpdate" event. It fills
 * the name tables, creates the player, bank and reward state, and builds one LevelGateRecords per
 * level. Each of those holds one GateRecord per gate, whose stars, time and coins persist through
 * PlayerPreference items keyed by level and gate. CentralUpdate runs the clock each frame once the
 * player grips and then releases. GateComplete grades a finished gate from one to three stars,
 * saves improvements and resets the clock, while loading events save counters, grant achievements
 * and advance saved progress.
 */
using UnityEngine;

/// <summary>
/// Best saved result for one gate: stars, time and coins, each a PlayerPreference item created from
/// a key prefix plus the level and gate indices.
/// </summary>
public class GateRecord {
	private int level; 
	private int gate;
	/// <summary>
	/// Target time in seconds for star grading. Initialize sets 10, InitializeGradesTable overrides
	/// chosen gates, and the value is never persisted.
	/// </summary>
	public int timePar;
	public PlayerPreferenceInteger stars;
	public PlayerPreferenceFloat time;
	public PlayerPreferenceInteger coins;
	
	public GateRecord() {
	}
	
	/// <summary>
	/// Must run before Clear or any reader, since they dereference the three items made here. Each
	/// item is created and then loaded, so values saved in earlier sessions are read back.
	/// </summary>
	public void Initialize(int levelIn, int gateIn) {
		timePar = 10;
		
		gate = gateIn;
		level = levelIn;
		
		stars = new PlayerPreferenceInteger();
		stars.CreateItem("GateRecord-stars", level, gate);
		stars.LoadItem();
		
		time = new PlayerPreferenceFloat();
		time.CreateItem("GateRecord-time", level, gate);
		time.LoadItem();
		
		coins = new PlayerPreferenceInteger();
		coins.CreateItem("GateRecord-coins", level, gate);
		coins.LoadItem();
	}
	
	public void Clear() {
		stars.Clear();
		time.Clear();
		coins.Clear();
	}
}

/// <summary>
/// Holds the gate records of one level, indexed by gate number from zero.
/// </summary>
public class LevelGateRecords {
	private int level;
	private int gateNum;
	/// <summary>
	/// Number of gates below three stars as last counted by CheckStars; GateComplete also
	/// decrements it when a gate earns three stars.
	/// </summary>
	public int completeNess;
	public GateRecord[] records;
	
	public LevelGateRecords() {
		
	}
	
	/// <summary>
	/// Creates gateNumIn records for gates 0 to gateNumIn-1, then counts incomplete gates; a count
	/// of zero gives an empty array and completeNess 0.
	/// </summary>
	public void Initialize(int levelIn, int gateNumIn) {
		level = levelIn;
		gateNum = gateNumIn;
		records = new GateRecord[gateNum];
		for (int idx = 0; idx < records.Length; idx++) {
			records[idx] = new GateRecord();
			records[idx].Initialize(levelIn, idx);
		}
		CheckStars();
	}
	
	/// <summary>
	/// Recounts from scratch, replacing any decrements made by GateComplete. Example: stars of 3, 1
	/// and 0 across three gates give 2. A result of 0 means every gate has three stars, which
	/// LoadingLevel turns into achievements.
	/// </summary>
	public int CheckStars() {
		completeNess = 0;
		for (int idx = 0; idx < records.Length; idx++) {
			if (records[idx].stars.item < 3) {
				completeNess++;
			}
		}
		return completeNess;
	}
	
	public void Clear() {
		for (int idx = 0; idx < records.Length; idx++) {
			records[idx].Clear();
		}
	}
}

/// <summary>
/// Static hub for session and saved statistics; nothing calls Awake but CentralUpdate, on its first
/// run.
/// </summary>
public static class StatisticTracker {
	public enum LevelType {
		GATED,
		TIMETRAIL,
		MINIGAME,
		STORY,
		REVISIT
	}
	
	/// <summary>
	/// Scene number of the level in play, set by LoadingLevel; GetSceneLevel converts it before
	/// records are indexed.
	/// </summary>
	public static int 		currentLevel;
	public static int 		currentGateIdx;
	public static int 		maxGates = 30;
	public static int 		currentTimeTrial;
	public static Gate 		currentGate;
	public static string[] 	levelString;
	public static string[] 	timeTrialString;
	
	/// <summary>
	/// Seconds within the current minute while the clock runs; the full run time is minutes * 60 +
	/// elapsed.
	/// </summary>
	public static float 	elapsed;
	/// <summary>
	/// Last value shown on the clock, floored to half seconds; the text is rewritten only when this
	/// changes.
	/// </summary>
	public static float 	elapsedFormat;
	/// <summary>
	/// Limits the clock sound to one play per run until Reset clears it.
	/// </summary>
	public static bool 		playedClock;
	public static int 		minutes;
	
	public static int 		sessionCoins;
	/// <summary>
	/// Set by AddCoin at the 1000 and 5000 balances; LoadingLevel reads it to choose a coin
	/// achievement.
	/// </summary>
	public static bool 		sessionCoinReward;
	/// <summary>
	/// Gates completed since the last respawn; GateComplete raises it and Respawn zeroes it.
	/// </summary>
	public static int 		sessionStreak;
	
	public static StatHelperDisplay 		display;
	public static StatHelperComplete 		complete;
	public static StatHelperMenu 			menu;
	public static StatHelperTimeTrails 		timeTrialsDisplay;
	public static StatHelperGateList 		gateList;
	
	public static PlayerPreferenceTable	    grades;
	public static MiniGame			 		miniGames;
	public static TimeTrials         		timeTrials;
	public static StatisticPlayer 	 		player;
	public static LevelGateRecords[]        records;
	public static AchievementArchive		rewards;
	
	public static bool 						start;
	private static bool 					initialized;
	/// <summary>
	/// Set by Reset. The clock starts only after the player has gripped once and then let go.
	/// </summary>
	private static bool 					waitForGrip;
	private static bool 					gameCenter;
	
	public static LevelType 	levelType;
	/// <summary>
	/// Gate counts for levels 0 to 3, used to size records and therefore to bound GetGateRecord.
	/// </summary>
	public static int[]			numberOfGates;
	
	/// <summary>
	/// When running and finished, CentralUpdate opens the current time trial's leaderboard and
	/// loads scene 16.
	/// </summary>
	private static Timer 		loadMenu;
	
	public static bool 			debug;
	
	/// <summary>
	/// Builds the tables and persisted state, then subscribes the handlers. InitializeGradesTable
	/// must come before timeTrialString is sized, because timeTrials only exists after that call.
	/// </summary>
	private static void Awake() {
		initialized = true;
		
		if (display != null ) {
			display.TurnOff();
		}
		
		// Indexed by scene number; unnamed slots hold empty strings, and indices 23 and 24 stay
		// null.
		levelString = new string[25];
		levelString[0] = string.Empty;
		levelString[1] = "Training";
		levelString[2] = "Noctu Temple";
		levelString[3] = "Tanuki in danger";
		levelString[4] = "Tanuki Forest";
		levelString[5] = "This will not stop";
		levelString[6] = "The Salty Sprocket";
		levelString[7] = "Calamari Surprise";
		levelString[8] = "Horatio Black Powder";
		levelString[9] = "Gesundheit";
		levelString[10] = "Welcome to Terra-Bot";
		levelString[11] = "Terra-Bot Prime";
		levelString[12] = "Terra-Boss Prime";
		levelString[13] = "New Tanuki";
		levelString[14] = "Thanks for playing";
		levelString[15] = string.Empty;
		levelString[16] = string.Empty;
		levelString[17] = string.Empty;
		levelString[18] = "Mini-Game";
		levelString[19] = "Mini-Game";
		levelString[20] = "Mini-Game";
		levelString[21] = "Mini-Game";
		levelString[22] = "World Map";
		
		
		numberOfGates = new int[4];
		numberOfGates[0] = 12;
		numberOfGates[1] = 13;
		numberOfGates[2] = 23;
		numberOfGates[3] = 26;
		
		InitializeGradesTable();
		
		timeTrialString = new string[timeTrials.levels];
		timeTrialString[0] = "Noctu Temple";
		timeTrialString[1] = "Tanuki Forest";
		timeTrialString[2] = "Salty Sprocket 1";
		timeTrialString[3] = "Salty Sprocket 2";
		timeTrialString[4] = "Salty Sprocket 3";
		timeTrialString[5] = "Terra-Bot 1";
		timeTrialString[6] = "Terra-Bot 2";
		timeTrialString[7] = "Terra-Bot 3";
		
		waitForGrip = true;
		start = false;
		
		levelType = LevelType.REVISIT;
		
		Messenger.AddListener("initGameCenter", GameCenterInit);
		Messenger<float>.AddListener("centralUpdate", CentralUpdate);
		Messenger<int>.AddListener("loading:begin", LoadingBegin);
		Messenger<int>.AddListener("loading:destroy", LoadingLevel);
		Messenger.AddListener("loading:shared", LoadingShared);
		Messenger.AddListener("loading:complete", LoadingComplete);
		Messenger.AddListener("loading:end", LevelLoadComplete);
		Messenger<ComicMenu>.AddListener("nextComic", NextComicLevel);
		Messenger.AddListener("qualityCheck", QualityCheck);
		Messenger.AddListener("focus", GotFocus);
		Messenger.AddListener("quit", Quit);
		Messenger.AddListener("clearRecords", ClearRecords);
		Messenger.AddListener("unlockAll", ForcedUnlock);
		Messenger<bool>.AddListener("setDebug", SetDebug);
	}
	
	public static void SetDebug(bool debugIn) {
		debug = debugIn;
	}
	
	/// <summary>
	/// Order matters: the player must exist before the bank check and the checkLock assignment, and
	/// records must exist before the par overrides.
	/// </summary>
	private static void InitializeGradesTable() {
		player = new StatisticPlayer();
		player.Initialize();
		
		VirtualBank.OpenForBusiness();
		if (VirtualBank.balance.item == 0 && player.IsPlayerState( StatisticPlayer.PlayerState.START )) {
			VirtualBank.ClearBalance();
		}
		
		rewards = new AchievementArchive();
		rewards.Initialize();
		
		records = new LevelGateRecords[4];
		
		for (int levelIdx = 0; levelIdx < records.Length; levelIdx++) {
			records[levelIdx] = new LevelGateRecords();
			records[levelIdx].Initialize(levelIdx, numberOfGates[levelIdx]);
		}
		
		// Par overrides in seconds for given level and gate pairs; all other gates keep 10. Each
		// pair must be within numberOfGates, because GetGateRecord returns null otherwise.
		GetGateRecord(0,5).timePar = 5;
		GetGateRecord(0,9).timePar = 5;
		
		GetGateRecord(1,9).timePar = 12;

		GetGateRecord(2,5).timePar = 15;
		GetGateRecord(2,8).timePar = 15;
		GetGateRecord(2,9).timePar = 20;
		GetGateRecord(2,11).timePar = 15;
		GetGateRecord(2,15).timePar = 20;
		GetGateRecord(2,20).timePar = 20;
		GetGateRecord(2,21).timePar = 20;
		
		GetGateRecord(3,3).timePar = 20;
		GetGateRecord(3,4).timePar = 40;
		GetGateRecord(3,5).timePar = 20;
		GetGateRecord(3,6).timePar = 20;
		GetGateRecord(3,9).timePar = 15;
		GetGateRecord(3,9).timePar = 15;
		GetGateRecord(3,11).timePar = 15;
		GetGateRecord(3,13).timePar = 15;
		GetGateRecord(3,14).timePar = 20;
		GetGateRecord(3,16).timePar = 5;
		GetGateRecord(3,21).timePar = 20;
		GetGateRecord(3,22).timePar = 30;
		GetGateRecord(3,23).timePar = 20;
		GetGateRecord(3,24).timePar = 20;
		GetGateRecord(3,25).timePar = 50;
		
		miniGames = new MiniGame();
		miniGames.Initialize();
		
		timeTrials = new TimeTrials();
		timeTrials.Initialize();
		
		sessionCoins = 0;
		// Shows the saved balance once the bank is open and the records exist.
		if (display != null && display.coinsDisplay != null && player != null) {
			display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
		}
		
		SharedInfo.checkLock = player;
	}
	
	public static void QualityCheck() {
	}
	
	/// <summary>
	/// Reached through the "clearRecords" message; wipes player progress, every gate record and the
	/// time trial records.
	/// </summary>
	public static void ClearRecords() {
		player.Clear();
		for (int levelIdx = 0; levelIdx < records.Length; levelIdx++) {
			records[levelIdx].Clear();
		}
		timeTrials.Clear();

		if (GameCenterBinding.isGameCenterAvailable()) {
			GameCenterBinding.resetAchievements();
		}
	}
	
	/// <summary>
	/// Picks the leaderboard id by levelType; gated, story and revisit play get an empty string.
	/// </summary>
	public static string GetLeaderboard(int levelIn) {
		if (levelType == LevelType.MINIGAME) {
			return miniGames.leaderboardString[levelIn];
		}
		if (levelType == LevelType.TIMETRAIL) {
			return timeTrials.leaderboardString[levelIn];
		}
		return string.Empty;
	}
	
	public static void HitCannon() {
		player.cannon.item++;
	}
	
	/// <summary>
	/// Deposits before updating the text so the display shows the new balance; only deposits add to
	/// sessionCoins.
	/// </summary>
	public static void AddCoins(int addTotal) {
		VirtualBank.Deposit(addTotal);
		
		sessionCoins += addTotal;
		if (display != null) {
			display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
		}
	}
	
	public static void RemoveCoins(int removeTotal) {
		VirtualBank.Withdrawl(removeTotal);
		if (display != null) {
			display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
		}
	}
	
	/// <summary>
	/// The reward flag is set only when a single-coin deposit lands exactly on 1000 or 5000.
	/// Crossing those marks through AddCoins leaves it unset.
	/// </summary>
	public static void AddCoin() {
		VirtualBank.Deposit(1);
		
		sessionCoins++;
		if (VirtualBank.balance.item == 1000) {
			sessionCoinReward = true;
		} else if (VirtualBank.balance.item == 5000) {
			sessionCoinReward = true;
		}
		if (display != null) {
			display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
		}
	}
	
	/// <summary>
	/// A null gate, or one without a spawn point, keeps the previous currentGateIdx. The star text
	/// then shows that index's rating, or a blank if the index has no record.
	/// </summary>
	public static void SetGate(Gate gateIn) {
		currentGate = gateIn;
		if (gateIn != null && gateIn.spawnPoint != null) {
			currentGateIdx = gateIn.spawnPoint.gateIdx;
		}
		
		if( display != null && levelType != LevelType.TIMETRAIL) {
			display.starDisplay.text = GetGateStarRating(GetSceneLevel(currentLevel), currentGateIdx);
		}
	}
	
	
	/// <summary>
	/// Stops the clock and re-arms the grip check, so the next run counts from zero only after a
	/// new grip and release.
	/// </summary>
	public static void Reset() {
		minutes = 0;
		elapsed = 0;
		playedClock = false;
		start = false;
		waitForGrip = true;
		if (display != null) {
			display.TurnOff();
		}
		if ( timeTrialsDisplay != null ) {
			timeTrialsDisplay.Hide();
		}	
	}
	
	/// <summary>
	/// A respawn follows a death, which ends the streak of gates.
	/// </summary>
	public static void Respawn() {
		sessionStreak = 0;
		// Time trials keep their clock running across respawns.
		if (levelType != LevelType.TIMETRAIL) {
			Reset();
		}
		complete.HideAll();
	}
	
	/// <summary>
	/// Story play goes to the comic's next level if it is unlocked. Gated or mid-level play goes to
	/// the next scene when no product is required or the product is bought. Every other case
	/// returns to the menu, and GameOver runs after the load request when the comic ends the game.
	/// </summary>
	public static void NextComicLevel(ComicMenu menu) {
		
		if (levelType == LevelType.STORY) {
			if (StatisticTracker.player.IsLevelUnlock(menu.nextComic)) {
				LoadingFader.GetFader().LoadStart(menu.nextComic);
			} else {
				LoadingFader.GetFader().LoadMenu();
			}
		} else {
			if (levelType == LevelType.GATED || menu.midLevel) {
				if ( menu.checkForProduct.Length == 0 || SharedInfo.virtualProductManager.IsPurchasedCheck(menu.checkForProduct)) {
					LoadingFader.GetFader().LoadStart(menu.nextScene);
				} else {
					LoadingFader.GetFader().LoadMenu();
				}
			} else {
				LoadingFader.GetFader().LoadMenu();
			}
		}
		if (menu.gameComplete) {
			GameOver();
		}
	}
	
	/// <summary>
	/// Scene numbers index levelString directly, so 25 or more throws.
	/// </summary>
	public static string SceneName(int scene) {
		return levelString[scene];
	}
	
	/// <summary>
	/// Levels outside 0 to 3 map to -1, which makes the levelString lookup throw.
	/// </summary>
	public static string GameLevelName(int lvl) {
		return levelString[GetLevelScene(lvl)];
	}
	
	/// <summary>
	/// Example: level 2 maps to scene 6.
	/// </summary>
	public static int GetLevelScene(int lvl) {
		switch (lvl) {
		case 0: 
			return 2;
		case 1: 
			return 4;
		case 2:
			return 6;
		case 3:
			return 11;
		}
		return -1;
	}
	
	/// <summary>
	/// Inverse of GetLevelScene, except that scene 18 also maps to level 0. Unknown scenes give -1,
	/// which GetGateRecord treats as having no record.
	/// </summary>
	public static int GetSceneLevel(int scn) {
		switch (scn) {
		case 2: 
			return 0;
		case 4: 
			return 1;
		case 6:
			return 2;
		case 11:
			return 3;
		case 18:
			return 0;
		}
		return -1;
	}
	
	public static void SetTimeTrial(int lvl) {
		currentTimeTrial = lvl;
	}
	
	public static string GetTimeTrialRecordFormatted(int lvl) {
		return FormatTime(timeTrials.minutes[lvl].item, (int)timeTrials.seconds[lvl].item);
	}
	
	/// <summary>
	/// Seconds are not zero-padded: FormatTime(1, 5) gives "1:5".
	/// </summary>
	public static string FormatTime(int min, int sec) {
		return min + ":" + sec;
	}
	
	/// <summary>
	/// Example: 125 seconds splits into 2 and 5, giving "2:5".
	/// </summary>
	public static string FormatTime(int totalSeconds) {
		return FormatTime(totalSeconds/60, totalSeconds%60);
	}
	
	/// <summary>
	/// Combines stored minutes and seconds into whole seconds, dropping any fraction.
	/// </summary>
	public static int GetTimeTrialRecord(int lvl) {
		return (int)(timeTrials.minutes[lvl].item * 60 + timeTrials.seconds[lvl].item);
	}
	
	public static string GetGateStarRating(int lvl, int gate) {
		GateRecord record = GetGateRecord(lvl, gate);
		if (record == null) {
			return " ";
		}
		return StarIntToString(record.stars.item);
	}
	/// <summary>
	/// One asterisk per star; zero or a negative count yields an empty string.
	/// </summary>
	public static string StarIntToString(int stars) {
		string final = string.Empty;
		for (; stars > 0; stars--) {
			final += "*";
		}
		return final;
	}
	
	/// <summary>
	/// Average stars per gate for a level; a level with no gates divides zero by zero and yields
	/// NaN.
	/// </summary>
	public static float LevelCompletionGrade(int lvl) {
		int total = 0;
		for (int idx = 0; idx < records[lvl].records.Length; idx++ ) {
			total += records[lvl].records[idx].stars.item;
		}
		return (float) total / (float) records[lvl].records.Length;
	}
	
	/// <summary>
	/// Returns null instead of throwing for any negative or too large index, so callers must check
	/// the result.
	/// </summary>
	public static GateRecord GetGateRecord(int lvl, int gate) {
		if (lvl > -1 && gate > -1 && lvl < records.Length && gate < records[lvl].records.Length ) {
			return records[lvl].records[gate];
		}
		return null;
	}
	
	/// <summary>
	/// Writes and saves all three fields for a gate of the current level, and does nothing when
	/// that level or gate has no record.
	/// </summary>
	public static void SetGateRecord(int gateIdx, int stars, float time, int coins) {
		GateRecord record = GetGateRecord(GetSceneLevel(currentLevel), gateIdx);
		if (record == null) {
			return;
		}
		
		record.stars.item = stars;
		record.stars.SaveItem();
		
		record.time.item = time;
		record.time.SaveItem();
		
		record.coins.item = coins;
		record.coins.SaveItem();
	}
	
	public static void LeaveLevel() {
		SaveGateData();
	}
	
	/// <summary>
	/// Persists the bank and player counters; gate records are saved separately by SetGateRecord
	/// when a gate is graded.
	/// </summary>
	public static void SaveGateData() {
		VirtualBank.Save();
		player.cannon.SaveItem();
		player.highestStreak.SaveItem();
		player.gatesCompleted.SaveItem();
	}
	
	/// <summary>
	/// Streak and completed-gate counts rise for every level type, but only gated and revisit play
	/// are graded and saved.
	/// </summary>
	public static void GateComplete(int gateIdx) {
		SoundTrackProgression.GateComplete();
		sessionStreak++;
		if (sessionStreak > player.highestStreak.item) {
			player.highestStreak.item = sessionStreak;
		}
		player.gatesCompleted.item++;
		
		if (levelType == LevelType.GATED || levelType == LevelType.REVISIT) {
			GateRecord record = GetGateRecord(GetSceneLevel(currentLevel), gateIdx);
			if (record == null) {
				return;
			}
			complete.elapsedComplete.text = minutes + ":" + RomperString.FloatToSeconds(elapsed);
			// The star checks below compare the whole time, minutes included, with par.
			complete.ElapsedStatus((((float)minutes * 60f) + elapsed) < StatisticTracker.GetGateRecord(StatisticTracker.GetSceneLevel(StatisticTracker.currentLevel),gateIdx).timePar);
			
			if (display != null) {
				if (levelType == LevelType.GATED || levelType == LevelType.REVISIT) {
					if ( record != null) {
						// Shows remaining par time clamped at zero, so an overrun reads as 0.
						float sec = record.timePar - (((float)minutes * 60f) + elapsed);
						if (sec < 0) sec = 0;
						display.elapsedDisplay.text = 0 + ":" + RomperString.FloatToSeconds(sec);
					}
				} else {
					display.elapsedDisplay.text = minutes + ":" + RomperString.FloatToSeconds(elapsed);	
				}
			}
			
			// The second call counts coins left behind, so the difference is the number collected.
			int totalCoins = SharedInfo.verticalGating.GetTotalCoins(gateIdx, false);
			int unGrabedCoins = SharedInfo.verticalGating.GetTotalCoins(gateIdx, true);
			
			complete.coinsComplete.text = (totalCoins - unGrabedCoins) +  "/" + totalCoins;
			complete.CoinStatus((totalCoins - unGrabedCoins) == totalCoins);
			
			// Example with par 15: 12 s and all coins give 3 stars; 12 s with coins left gives 2;
			// 20 s with all coins gives 2; 20 s with coins left stays at 1.
			int stars = 1;
			
			float totalTime = ((float)minutes * 60f) + elapsed;
			if (unGrabedCoins == 0 || totalTime < GetGateRecord(GetSceneLevel(currentLevel), gateIdx).timePar) {
				stars++;
			}
			if (totalTime < GetGateRecord(GetSceneLevel(currentLevel), gateIdx).timePar && unGrabedCoins == 0) {
				stars++;
			}
			complete.SetStarRating(stars);
			// Keeps the level's incomplete-gate count current until CheckStars next recounts it.
			if (stars == 3  && GetSceneLevel(currentLevel) > -1 ) {
				records[GetSceneLevel(currentLevel)].completeNess--;
			}
			
			
			
			int level = (int)SharedInfo.verticalGating.gateType;
			// The gate type, cast to int, is used as the level index for the label; the shown gate
			// number is the index plus one.
			complete.gateName.text = levelString[GetLevelScene(level)] + " - " + (gateIdx+1);
			
			if (!debug) {
				if (levelType == LevelType.GATED ||  levelType == LevelType.REVISIT) {
					complete.gateCompleteEvent.SpawnInSpace(currentGate.myPosition);
					Messenger<bool>.Invoke("game:on", false);
					// Advances the saved furthest gate only within the player's saved level and
					// only forward; a revisit that does so becomes gated play.
					if (player.level.item == currentLevel && player.gate.item < gateIdx) {
						player.gate.item = gateIdx;
						player.gate.SaveItem();
						if (levelType == LevelType.REVISIT) {
							levelType = LevelType.GATED;	
						}
					}
				}
			}
			
			// A result is saved when it has more stars, or equal stars and more coins, than the
			// stored one. The 3-coin bonus is paid only when a gate first reaches three stars, and
			// debug runs save nothing.
			if (!debug && levelType != LevelType.TIMETRAIL) {
				bool newRecord = false;
				if (GetGateRecord(GetSceneLevel(currentLevel), gateIdx) != null) {
					int currentStars = GetGateRecord(GetSceneLevel(currentLevel), gateIdx).stars.item;
					if (currentStars < stars) {
						newRecord = true;
					} else if (currentStars == stars) {
						// With equal stars, more coins collected than the saved count is a record.
						if ((totalCoins - unGrabedCoins) > GetGateRecord(GetSceneLevel(currentLevel), gateIdx).coins.item) {
							newRecord = true;
						}
					}
					if (currentStars < stars && stars == 3) {
						AddCoins(3);
						if (display != null) {
							display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
						}
					}
				} else {
					newRecord = true;
				}
				if (newRecord) {
					SetGateRecord(gateIdx, stars, (((float)minutes * 60f) + elapsed), totalCoins - unGrabedCoins);
				}
			}
			// Stops the clock so the next gate's time starts from zero.
			Reset();
		}
	}
	
	public static int TimeTrialSeconds( int check ) {
		return (int)(timeTrials.seconds[check].item + (timeTrials.minutes[check].item * 60));
	}
	
	/// <summary>
	/// Counts gates with exactly three stars across all levels.
	/// </summary>
	public static int RetroActiveStar() {
		int star3 = 0;
		for (int lvlNum = 0; lvlNum < records.Length; lvlNum++) {
			for (int recIdx = 0; recIdx < records[lvlNum].records.Length; recIdx++) {
				if (records[lvlNum].records[recIdx].stars.item == 3) {
					star3++;
				}
			}
		}
		return star3;
	}
	
	/// <summary>
	/// Leaderboard scores are reported in hundredths of a second; for example, 1 minute 2.345 s
	/// becomes 6234.
	/// </summary>
	public static void EndTimeTrial(Vector3 gatePosition) {
		
		bool newRecord = timeTrials.SetRecord(currentTimeTrial, elapsed, minutes);
		
		int level = (int)SharedInfo.verticalGating.gateType;
		
		Debug.Log("SpawnTimeTrial");
		
		timeTrialsDisplay.elapsedComplete.text = minutes + ":" + RomperString.FloatToSeconds(elapsed);
		timeTrialsDisplay.gateName.text = levelString[GetLevelScene(level)];
		timeTrialsDisplay.EndTimeTrial( (int)(((float)minutes * 60f) + elapsed), GetTimeTrialRecord(currentTimeTrial), GetTimeTrialRecordFormatted(currentTimeTrial), gatePosition, SocialGoals.GetNextGoal(currentTimeTrial, Mathf.FloorToInt( ((float)minutes * 60f + elapsed) * 100f )));
		start = false;
		
		SharedInfo.sharedSettings.rewards.EndTimeTrial(currentTimeTrial, (int)(elapsed+(60*minutes)), timeTrialString[currentTimeTrial], newRecord);
		
		if (newRecord) {
			GameCenterBinding.reportScore( Mathf.FloorToInt( ((float)minutes * 60f + elapsed) * 100f ), timeTrials.leaderboardString[currentTimeTrial]);
			CheckAllTimeTrials();
		}
	}
	
	/// <summary>
	/// Multiplies seconds plus minutes of each trial, so any trial with both at zero makes the
	/// product zero and withholds the achievement.
	/// </summary>
	public static void CheckAllTimeTrials() {
		float check = 1;
		for (int idx = 0; idx < timeTrials.seconds.Length; idx++) {
			check *= timeTrials.seconds[idx].item + timeTrials.minutes[idx].item;
		}
		if ( check != 0 ) 
			rewards.RecordReward("achievement.ranked");
	}
	
	public static void TrainingComplete() {
		// State moves from 0 to 1 only, and debug runs leave it unchanged.
		if (player.state.item == 0 && !debug) {
			player.state.item = 1;
			player.state.SaveItem();
		}
	}
	
	/// <summary>
	/// Stores the same progress as the GameOver transition, but unconditionally and without the
	/// achievement.
	/// </summary>
	public static void ForcedUnlock() {
		player.state.item = 2;
		player.state.SaveItem();
		
		player.level.item = 1;
		player.level.SaveItem();
		player.gate.item = 0;
		player.gate.SaveItem();
		currentGateIdx = player.gate.item;
		currentLevel = player.level.item;
	}
	
	public static void GameOver() {
		// Runs only from state 1, so the move to state 2 and the restart at level 1, gate 0,
		// happen once.
		if (player.state.item == 1 && !debug) {
			player.state.item = 2;
			player.state.SaveItem();
			
			player.level.item = 1;
			player.level.SaveItem();
			player.gate.item = 0;
			player.gate.SaveItem();
			currentGateIdx = player.gate.item;
			currentLevel = player.level.item;
			
			rewards.RecordReward("achievement.complete");
		}
	}
	
	public static void Quit() {
		SaveGateData();
	}
	
	public static void GotFocus() {
		
	}
	
	public static void LoadingComplete() {
		
	}
	
	/// <summary>
	/// Acts only when a stats display exists; it moves the completion panel far below the view.
	/// </summary>
	public static void LoadingShared() {
		if (display != null) {
			display.Restart();
			complete.myTransform.position = new Vector3(0,-1000,0);
			SharedInfo.sharedSettings.RestartSharedPlayer();
		}
	}
	
	public static void LoadingBegin( int levelIn ) {
		Messenger<string>.Invoke("loadingName", SceneName(levelIn));	
	}
	
	/// <summary>
	/// Closes out the old level before switching: it saves counters, grants that level's
	/// achievements, and only then sets currentLevel. Setting currentLevel earlier would check the
	/// new level's stars instead.
	/// </summary>
	public static void LoadingLevel( int levelIn ) {
		Debug.Log("LoadingLevel" + levelIn);
		SaveGateData();
		
		if (sessionStreak > 15) {
			rewards.RecordReward("achievement.streak.10");
		}
		
		if (sessionCoinReward) {
			if (VirtualBank.balance.item < 5000) {
				rewards.RecordReward("achievement.1000");
			} else {
				rewards.RecordReward("achievement.5000");	
			}
		}
		
		if (player.cannon.item > 100) {
			rewards.RecordReward("achievement.cannon");
		}
		
		Debug.Log("RewardCheck" + currentLevel);
		
		// A zero count means every gate of the level being left has three stars; the loop then
		// sums all levels for the overall award.
		if (GetSceneLevel(currentLevel) > -1 && records[GetSceneLevel(currentLevel)].CheckStars()  == 0)  {
			Debug.Log("RewardRecord " + currentLevel);
			switch (GetSceneLevel(currentLevel)) {
			case 0: 
				rewards.RecordReward("achievement.3.temple");
				break;
			case 1: 
				rewards.RecordReward("achievement.3.forest");
				break;
			case 2:
				rewards.RecordReward("achievement.3.ship");
				break;
			case 3:
				rewards.RecordReward("achievement.3.city");
				break;
			}
			
			int complete = 0;
			for (int levelIdx = 0; levelIdx < records.Length; levelIdx++) {
				complete += records[levelIdx].CheckStars();
			}
			if (complete == 0) {
				rewards.RecordReward("achievement.3.complete");
			}
		}
		
		currentLevel = levelIn;
		if (!debug) {
			if (levelType == LevelType.GATED ||  levelType == LevelType.REVISIT) {
				// Unlocks only the level right after the saved one, for example saved 4 and
				// loading 5, and resets the saved gate to 0.
				if ( player.level.item == (levelIn-1)) {
					levelType = LevelType.GATED;
					player.level.item = levelIn;
					player.level.SaveItem();
					player.gate.item = 0;
					player.gate.SaveItem();
					currentGateIdx = player.gate.item;
					
					if (levelIn == 5) {
						rewards.RecordReward("achievement.rustbeard");
					} else if (levelIn == 9) {
						rewards.RecordReward("achievement.horatio");
					} else if (levelIn == 13) {
						rewards.RecordReward("achievement.equirebot");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The gameCenter flag makes the setup run once despite repeated calls from events and
	/// LevelLoadComplete.
	/// </summary>
	public static void GameCenterInit() {
		if (!gameCenter) {
			gameCenter = true;
			NativeInterface.InitializeLoadingStatus();	
			
			if (GameCenterBinding.isGameCenterAvailable()) {
					GameCenterBinding.authenticateLocalPlayer();
					GameCenterBinding.showCompletionBannerForAchievements();
			}
			
			SocialGoals.Initialize();
			CloudSync.Start();
		}
	}
	
	/// <summary>
	/// Places the player by levelType: gated play resumes at the saved gate, while time trial and
	/// revisit use currentGateIdx. Outside a boss fight the spawn comes from that gate and the gate
	/// is closed, and Reset at the end re-arms the grip start.
	/// </summary>
	public static void LevelLoadComplete() {
		SharedSettings.ManualWake();
		SharedInfo.sharedSettings.RestartSharedPlayer();
		GameCenterInit();
		
		sessionCoins = 0;
		if (display != null) {
			display.coinsDisplay.text = string.Empty + VirtualBank.balance.item;
		}
		
		// Scene 0 always starts at gate 0.
		if (currentLevel == 0) {
			currentGateIdx = 0;
		}
		
		if (SharedInfo.levelSettings.gameOn) {
			if (levelType == LevelType.GATED) {
				currentGateIdx = player.gate.item;
				SetGate(SharedInfo.verticalGating.GetGate(currentGateIdx));
				SharedInfo.verticalGating.startGate = currentGateIdx;
			} else if (levelType == LevelType.TIMETRAIL) {
				SetGate(SharedInfo.verticalGating.GetGate(currentGateIdx));
				SharedInfo.verticalGating.startGate = currentGateIdx;
				if (currentGateIdx > 0) {
					SharedInfo.cameraScrolling.GateSpawn();
				}
				Debug.Log("SetLeaderboard for level " + currentLevel);
				display.SetLeaderboard(GetLeaderboard(currentTimeTrial));
				SocialGoals.LoadLevel(currentTimeTrial, GetLeaderboard(currentTimeTrial));
			} else if (levelType == LevelType.REVISIT) {
				SetGate(SharedInfo.verticalGating.GetGate(currentGateIdx));
				if (currentGateIdx > 0) {
					SharedInfo.cameraScrolling.GateSpawn();
				}
			} else if (levelType == LevelType.MINIGAME) {
				SharedInfo.scoreboard.Activated(0);
			} else if (levelType == LevelType.STORY) {
			}

			
			SpawnPoint spawn = null;
			if (!SharedInfo.verticalGating.bossFight) {
				spawn = SharedInfo.verticalGating.GetSavedSpawn(currentGateIdx);
				currentGate = SharedInfo.verticalGating.GetGate(currentGateIdx);
				
				currentGate.CloseGate(false);
			} else {
				spawn = SharedInfo.levelSettings.defaultSpawn;
			}
			if (spawn != null) {
				SharedInfo.mainPlayerController.spawnPoint = spawn;
			}
			SharedInfo.mainPlayerController.Respawn();
			if (spawn != null) {
				spawn.Respawn();
			}
			if (levelType == LevelType.REVISIT) {
				SharedInfo.cameraScrolling.CheckStartLocation();
			}
		}
		
		Reset();

		Debug.Log("LevelLoadComplete Finished");
	}
	
	/// <summary>
	/// Per-frame driver: it initializes on the first call, then does nothing until a player
	/// controller exists.
	/// </summary>
	public static void CentralUpdate( float dt ) {
		if (!initialized) {
			Awake();
		}
		if (SharedInfo.mainPlayerController == null) {
			return;
		}
		if (loadMenu.isRunning && loadMenu.RunEnd(dt)) {
			GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard( GameCenterLeaderboardTimeScope.ALL , timeTrials.leaderboardString[currentTimeTrial]);
			LoadingFader fader = Object.FindObjectOfType(typeof(LoadingFader)) as LoadingFader;
			fader.transform.parent.gameObject.SetActiveRecursively(true);
			fader.LoadStart(16);
		}
		
		// Gated and revisit play count down to par, and other types count up; both are floored to
		// half seconds, so 4.7 s shows 4.5.
		if (display != null && display.elapsedDisplay != null && levelType != LevelType.MINIGAME) {
			float current = 0;
			if (levelType == LevelType.GATED || levelType == LevelType.REVISIT) {
				GateRecord record = GetGateRecord(GetSceneLevel(currentLevel), currentGateIdx);
				if ( record != null) {
					float sec = record.timePar - (((float)minutes * 60f) + elapsed);
					if (sec < 0) sec = 0;
					// The clock sound plays once, when fewer than 3 seconds of par remain.
					if ( sec < 3 && !playedClock ) {
						SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.CLOCK);
						playedClock = true;
					}
					current = Mathf.FloorToInt(sec*2f)/2f;
				}
				// Hides the completion panel once the next run passes one second.
				if (elapsed > 1f && !complete.hidden) {
					complete.HideAll();
				}
			} else {
				current = Mathf.FloorToInt(elapsed*2f)/2f;
				if (levelType == LevelType.TIMETRAIL && elapsed > 0f && !playedClock ) {
					SharedInfo.audioMarket.PlayEffect(SharedInfo.mainPlayer, AudioEffect.AudioEffectType.CLOCK);
					playedClock = true;
				}
			}
			if (elapsedFormat != current) {
				elapsedFormat = current;
				display.elapsedDisplay.text = minutes + ":" + RomperString.FloatToSeconds(elapsedFormat);
			}
		}
		
		if (start) {
			elapsed += dt;
			// At most one minute is carried per frame: 59.9 plus 0.2 leaves 0.1 and adds a minute.
			if (elapsed > 60) {
				elapsed -= 60f;
				minutes++;
			}
		} else {
			if (!SharedInfo.mainPlayerController.isGrip && !waitForGrip) {
				if (display != null && levelType != LevelType.MINIGAME) {
					display.TurnOn();
				}
				start = true;
				Messenger<bool>.Invoke("game:on", true);
			} else if (SharedInfo.mainPlayerController.isGrip && waitForGrip) {
				waitForGrip = false;
			}
		}
	}
}
