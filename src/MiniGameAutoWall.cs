/*
 * Runs the wall-clearing mini game, driven each frame unless the wall is still spawning. Clearing
 * every breakable while the buttons are pressed releases them so a new set can be started.
 * Leftover pieces on a locked wall unlock it. Running out of time fails and kills the player.
 * Otherwise, pressing a button raises difficulty from the score and resets the wall.
 */
using UnityEngine;

public class MiniGameAutoWall : CUMonoBehaviour{
	
	public MiniGameButton[] buttons;
	public MiniGameScoreBoard scoreBoard;
	public MiniGameWall wall;
	public AudioEffect failAudio;
	
	public int setsPerDifficulty = 5;
	// Use this for initialization
	void Start (){
		scoreBoard.FullReset();
		LockAll();
		wall.SetupWall();
	}
	
	public void Reset(){
		LockAll();
		wall.Reset();
	}
	
	public void LockAll(){
		wall.LockAll();
		foreach(MiniGameButton button in buttons){
			button.Lock();
		}
	}
	
	public void UnlockAll(){
		wall.UnlockAll();
		foreach(MiniGameButton button in buttons){
			button.Unlock();
		}
	}
	public override void CentralUpdate (float dt){
		if(wall.IsSpawning())
			return;
		
		int remaining = wall.CheckBreakables(dt);
		scoreBoard.ShowCount(remaining);
		// The first button stands in for the state of all buttons.
		if(remaining == 0 && buttons[0].buttonPressed){
			
			foreach(MiniGameButton button in buttons){
				button.Release();
			}
		}
		else if(buttons[0].isLock() && remaining > 0){
			UnlockAll();
		}
		else if(!scoreBoard.ShowTime()){
			failAudio.PlayEffect(1);
			scoreBoard.FullReset();
			wall.HideAll();
			
			LockAll();
			SharedInfo.mainPlayerController.QuickDeath();
		}else{
			foreach(MiniGameButton button in buttons){
				if(button.CheckPressed()){
					print ("buttonCheckPressed");
					// Integer division: a score of 12 with 5 sets per difficulty gives difficulty
					// 2.
					wall.difficulty = scoreBoard.scoreCount/setsPerDifficulty;
					Reset();
				}
			}
		}	
	}
}
