/*
 * Holds the in-level statistics display and registers itself with StatisticTracker on Awake. The
 * tracker can then toggle the elapsed-time material, set the leaderboard ID and restart the pause
 * menu through it.
 */
using UnityEngine;

public class StatHelperDisplay : MonoBehaviour {
	public TextMesh elapsedDisplay; private Renderer elapsedRender;
	public TextMesh coinsDisplay;
	public TextMesh starDisplay;
	public Material off, on;

	public PauseSlider pauseSlider;
	public InterfaceBroker pauseMenuBroker;

	public GameObject UIRoot;

	public GameObject gameCenter;
	public OpenLeaderBoard leaderboard;

	// Use this for initialization
	void Awake () {
		StatisticTracker.display = this;
		Debug.Log("StatHelperDisplay Awake");
		elapsedRender = elapsedDisplay.renderer;
	}

	public void Restart () {
		Debug.Log("StatHelperDisplay Restart");
		pauseSlider.LoadMenu(false);
		UIRoot.SetActiveRecursively(true);
	}
		
	public void TurnOff() {
		elapsedRender.sharedMaterial = off;
	}
	public void TurnOn() {
		elapsedRender.sharedMaterial = on;
	}

	/// <summary>
	/// Time trials and minigames enable gameCenter, and elapsed time is hidden only for minigames.
	/// Gated and revisit levels show elapsed time and disable gameCenter. Any other level type
	/// leaves both as they are.
	/// </summary>
	public void CheckLevelType() {
		if (StatisticTracker.levelType == StatisticTracker.LevelType.TIMETRAIL || StatisticTracker.levelType == StatisticTracker.LevelType.MINIGAME) {
			elapsedRender.enabled = StatisticTracker.levelType != StatisticTracker.LevelType.MINIGAME;
			gameCenter.SetActiveRecursively(true);
		} else if (StatisticTracker.levelType == StatisticTracker.LevelType.GATED || StatisticTracker.levelType == StatisticTracker.LevelType.REVISIT) {
			elapsedRender.enabled = true;
			gameCenter.SetActiveRecursively(false);
		}
	}

	public void SetLeaderboard(string leaderboardID) {
		leaderboard.leaderboardID = leaderboardID;
	}
}
