using UnityEngine;
using System.Collections.Generic;
/*
 * SOCIAL GOALS
 * 
 * This class acts in the same way PlayerPrefs acts.
 * It allows the game to (fairly easily)grab a time or 
 * score goal based of either the player's friends or 
 * the players checked out the level leaderboard
 */
public class LeaderboardListener : GameCenterEventListener {

    /// <summary>
    /// Which level and which list receive the scores depends on listenerLevel and listenerFriends
    /// being set before the load started.
    /// </summary>
    public void scoresLoaded(List<GameCenterScore> scores) {
        Debug.Log("scoresLoaded");
        if (SocialGoals.listenerFriends) {
            SocialGoals.levels[SocialGoals.listenerLevel].friends = scores;
            // The whole leaderboard is asked for once the friends' scores are in.
            SocialGoals.listenerFriends = false;
            GameCenterBinding.retrieveScores(false, GameCenterLeaderboardTimeScope.ALL, 1, 25, SocialGoals.leaderboardIDs[SocialGoals.listenerLevel]);
        } else
            SocialGoals.levels[SocialGoals.listenerLevel].leaderboard = scores;
    }
}

/// <summary>
/// Top scores for one level; ascending decides which direction of score counts as better.
/// </summary>
public class LevelGoals {
    public List<GameCenterScore> friends;
    public List<GameCenterScore> leaderboard;
    public bool ascending;
}

public static class SocialGoals {
    	
    // An array of LevelGoals - that's basically all the top scores for all our levels
    public static LevelGoals[] levels;
	
    // An array of leaderboard IDstrings - we need the IDstring the load the leaderboard scores
    public static string[] leaderboardIDs;

    // The 'listener' that these levelgoals use.   
    public static LeaderboardListener listener;

    
    public static int listenerLevel; //The current level being loaded in the listener. 
    public static bool listenerFriends; //Whether we are loading the friends or leaderboard in the listener

	
    /*
    * INITIALIZE
    * 
    * Creates the goal and IDstring arrays and the listener that receives loaded scores
    */
    public static void Initialize() {
        // Runs only once, so the arrays and the listener object are never rebuilt.
        if (listener != null)
            return;

        // Room for 21 levels; an index of 21 or more throws.
        levels = new LevelGoals[21];
        leaderboardIDs = new string[21];

        GameObject newListener = new GameObject("GameCenterListener");
        listener = newListener.AddComponent<LeaderboardListener>();
    }

    /*
     * LOADLEVEL
     * 
     * Asks Game Center for a level's friends' scores; the listener stores them and then asks
     * for the leaderboard's.
     */
    public static void LoadLevel(int lvl, string leaderboardID) {
        if (levels[lvl] == null)
            levels[lvl] = new LevelGoals();
        leaderboardIDs[lvl] = leaderboardID;
        listenerLevel = lvl;

        listenerFriends = true;
        GameCenterBinding.retrieveScores(true, GameCenterLeaderboardTimeScope.ALL, 1, 25, leaderboardID);
    }

    /*
     * GETNEXTGOAL
     * 
     * The nearest score that beats currentScore, from the friends first and then the
     * leaderboard; null when nothing loaded beats it.
     */
    public static GameCenterScore GetNextGoal(int lvl, int currentScore) {
        if (levels == null || levels[lvl] == null)
            return null;
        GameCenterScore goal = NearestBetter(lvl, levels[lvl].friends, currentScore);
        if (goal == null)
            goal = NearestBetter(lvl, levels[lvl].leaderboard, currentScore);
        return goal;
    }

    static GameCenterScore NearestBetter(int lvl, List<GameCenterScore> scores, int currentScore) {
        GameCenterScore nearest = null;
        if (scores == null)
            return null;
        foreach (GameCenterScore score in scores) {
            // Of the scores that beat the current one, keep the one the others beat.
            if (CompareScores(lvl, score.value, currentScore) && (nearest == null || CompareScores(lvl, nearest.value, score.value)))
                nearest = score;
        }
        return nearest;
    }
    

    /*
     * FORMATTEDNAME
     * 
     * Given a goal, return the alias and the rank (if it's not a friend' goal)
     */
    public static string FormattedName(GameCenterScore goal) {
		
        if (goal.isFriend) {
			
            return goal.playerId;
        } else 
		{
			// Leaderboard entries show their rank, for example "#3 " followed by the player id.
			return "#" + goal.rank + " " + goal.playerId;
        }
    }
           

	/*
	 * COMPARESCORES
	 * 
	 * Given a level and a test score veruse aother score, check to see if 
	 * the test score is better than the other score. Time is inverse 
	 * scoring - lowest score is best, not highest.
	 */
	
    public static bool CompareScores(int lvl, long testScore, long betterThan) {
		
		Debug.Log("CompareScores");

        // Equal scores are better neither way.
        bool isBetter = testScore > betterThan;
        // A level slot that was never filled in throws here.
        if (!levels[lvl].ascending)
            return testScore < betterThan;

        return isBetter;
    }
}
