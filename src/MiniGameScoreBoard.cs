/*
 * Shows a mini game's score, remaining count, countdown and high score, all timed from the shared
 * elapsed counter. ShowTime is polled each frame by the game controllers and returns false on
 * timeout or after a recorded death. FullReset pauses play, shows the pause menu and submits a
 * reward if the score beat the minimum. Pressing the reset item calls Activated, which respawns,
 * unpauses and clears the display.
 */
using UnityEngine;

public class MiniGameScoreBoard : MonoBehaviour, UserInterfaceListener{
	public enum ScoreType{
		POINTS, DISTANCE
	}
	public ScoreType scoreType;
	public int level;
	public string name;
	public TextMesh score;
	public TextMesh count;
	public TextMesh time;
	public TextMesh highScore;
	public float scoreScale = 1;
	public int timeLimit = 30;
	public int scoreCount;
	public bool started;
	public int scoreMinimum;
	
	public GameObject reset;
	public UserInterfaceItem resetItem;
	
	public MaterialState clock;
	private bool death;
	// Use this for initialization
	void Start (){
		SharedInfo.scoreboard = this;
		resetItem.AddListener(this);
		
		
		reset.SetActiveRecursively(false);
		
		highScore.text = "" + StatisticTracker.miniGames.highScores[level].item;
		StatisticTracker.display.SetLeaderboard(StatisticTracker.GetLeaderboard(level));
	}
	
	public void Activated(int idx){
		SharedInfo.mainPlayerController.Respawn();
		SharedInfo.centralUpdate.UnPause();
		reset.SetActiveRecursively(false);
		ClearScores();
	}
	public void Selected(int idx){
		
	}
	public bool isBlockable(){
		return false;
	}
	public void FullReset(){
		SharedInfo.centralUpdate.Pause();
		SharedInfo.sharedSettings.ShowPauseMenu(true);
		if(scoreCount > scoreMinimum){
			// The reward score is scoreCount times scoreScale, truncated to an int.
			SharedInfo.sharedSettings.rewards.EndMiniGame(level, (int)(scoreCount*scoreScale), name);
		}
		scoreCount = 0;
		
		ShowTime();
		started = false;
		highScore.text = "" + StatisticTracker.miniGames.highScores[level].item;
	}
	
	public void ClearScores(){
		ShowScore();
		ShowTime();
		ShowCount(0);
		clock.TurnOn();
		highScore.text = "" + StatisticTracker.miniGames.highScores[level].item;
	}
	
	public void Death(){
		// Deaths count only after the clock has started; the flag is consumed by the next
		// ShowTime.
		if(StatisticTracker.elapsed > 0 && started){
			death = true;
		}
	}
	public bool ShowTime (){
		// The run counts as started once any time has elapsed.
		if(StatisticTracker.elapsed > 0 && !started){
			started = true;
		}
		if(death && started){
			death = false;
			return false;
		}
		// The clock switches off in the last 5 seconds; at exactly 5 remaining neither branch
		// runs.
		if(timeLimit - StatisticTracker.elapsed < 5 && clock.isON){
			clock.TurnOff();
		}else if(timeLimit - StatisticTracker.elapsed > 5 && !clock.isON){
			clock.TurnOn();
		}
		time.text = "0:";
		// With minutes at 0, timeLimit 30 and elapsed 22.4, 7.6 remains, so the text becomes "0:0"
		// then "7", reading "0:07".
		if(timeLimit - StatisticTracker.elapsed - StatisticTracker.minutes*60 < 10)
			time.text += "0";
		if(timeLimit - StatisticTracker.elapsed - StatisticTracker.minutes*60 > 0){
			time.text += (int)(timeLimit - StatisticTracker.elapsed); 
			// Refreshes the score while the clock has not yet moved.
			if(StatisticTracker.elapsed == 0)
				ShowScore();
			return true;
		}
		return false;
	}
	
	public void ShowCount(int current){
		count.text = "" + current + " left";
	}
	
	public void ShowCount(int complete, int current){
		// Shows completed out of total: complete 10 and current 3 gives "7/10".
		count.text = "" + (complete - current) + "/" + complete;
	}
	
	public void AddPoint(int point){
		// Points are ignored before the clock starts and on distance boards.
		if(StatisticTracker.elapsed == 0 || scoreType != ScoreType.POINTS)
			return;
		scoreCount+= point;
		ShowScore();
	}
	
	public void SetDistance(float distance){
		if(StatisticTracker.elapsed == 0 || scoreType != ScoreType.DISTANCE)
			return;
		scoreCount = (int) distance;
		ShowScore();
	}
	
	public void ShowScore(){
		score.text = "";
		// Pads to two digits, so 7 shows as "07".
		if(scoreCount < 10)
			score.text = "0";
		score.text += "" + scoreCount;
	}
}
