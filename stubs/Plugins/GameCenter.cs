// Stand-in for the Game Center plug-in (iOS sign-in, leaderboards and achievements). There is no
// Game Center here: it keeps the scores reported per leaderboard and the achievements with their
// percent, records the leaderboard last shown, and hands the reported scores back when they are
// asked for, as the native callback would. It invents no scores.
using System.Collections.Generic;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope
{
	TODAY,
	WEEK,
	ALL
}

public class GameCenterScore
{
	public string playerId;
	public int rank;
	public bool isFriend;
	public string formattedValue;
	public long value;
}

/// <summary>Receives the plug-in's callbacks, such as scoresLoaded(List&lt;GameCenterScore&gt;).</summary>
public class GameCenterEventListener : MonoBehaviour
{
}

public static class GameCenterBinding
{
	/// <summary>Set by the host: false, as for a player who is not signed in, until it is set.</summary>
	public static bool available;
	public static bool authenticated;
	public static int completionBanners;
	public static string shownLeaderboard;
	public static Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
	public static Dictionary<string, float> achievements = new Dictionary<string, float>();

	public static bool isGameCenterAvailable()
	{
		return available;
	}

	public static void authenticateLocalPlayer()
	{
		authenticated = true;
	}

	public static void showCompletionBannerForAchievements()
	{
		completionBanners++;
	}

	public static void reportScore(long score, string leaderboardId)
	{
		if (!scores.ContainsKey(leaderboardId))
			scores[leaderboardId] = new List<long>();
		scores[leaderboardId].Add(score);
	}

	public static void reportAchievement(string identifier, float percentComplete)
	{
		achievements[identifier] = percentComplete;
	}

	public static void resetAchievements()
	{
		achievements.Clear();
	}

	public static void showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope timeScope, string leaderboardId)
	{
		shownLeaderboard = leaderboardId;
	}

	/// <summary>
	/// Asks for a leaderboard's scores: the ones reported to it, best (highest) first, go to
	/// scoresLoaded on every GameCenterEventListener in the scene.
	/// </summary>
	public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end, string leaderboardId)
	{
		List<long> reported = scores.ContainsKey(leaderboardId) ? new List<long>(scores[leaderboardId]) : new List<long>();
		reported.Sort();
		reported.Reverse();
		List<GameCenterScore> loaded = new List<GameCenterScore>();
		for (int i = start - 1; i < end && i < reported.Count; i++)
		{
			if (i < 0)
				continue;
			GameCenterScore score = new GameCenterScore();
			score.playerId = "Player";
			score.rank = i + 1;
			score.isFriend = friendsOnly;
			score.value = reported[i];
			score.formattedValue = reported[i].ToString();
			loaded.Add(score);
		}
		foreach (GameCenterEventListener listener in Object.FindObjectsOfType(typeof(GameCenterEventListener)))
			Host.SendObject(listener.gameObject, "scoresLoaded", loaded);
	}
}
