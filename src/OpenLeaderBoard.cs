/*
 * A UI button that opens the Game Center leaderboard for leaderboardID with the all-time scope.
 */
using UnityEngine;

public class OpenLeaderBoard : MonoBehaviour, UserInterfaceListener {

	/// <summary>
	/// Passed unchanged to the leaderboard call.
	/// </summary>
	public string leaderboardID;
	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf (gameObject,this);
	}
	
	public void Activated(int idx){
		GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.ALL, leaderboardID);
	}
	
	public void Selected(int idx){
	}
	
	public bool isBlockable()
	{return true;}	
}
