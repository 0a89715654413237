/*
 * Runs the endless climbing mini game. The score is the player's height, and a chaser rises from
 * its start at chaserSpeed times the elapsed time. When the modular background moves, each wall
 * re-checks its placement. Running out of time fails the run and resets every wall.
 */
using UnityEngine;

public class MiniGameEndless : CUMonoBehaviour {
	public MiniGameWall[] walls;
	public ModularBackground modular;
	public MiniGameScoreBoard scoreBoard;
	public Transform chaserStart;
	public float chaserSpeed;
	public Transform chaser;
	public AudioEffect failAudio;
	public int heightPerDifficulty = 2;
	// Use this for initialization
	void Start (){
		foreach(MiniGameWall wall in walls){
			wall.SetupWall();
			wall.HidePlatforms();
			wall.Reset();
		}
		// Overrides any speed set in the inspector.
		chaserSpeed = 1;
	}
	
	public override void CentralUpdate (float dt){
		// Because the position is recomputed from elapsed, time returned by AddTime moves the
		// chaser back down.
		chaser.position = chaserStart.position + new Vector3(0, chaserSpeed*StatisticTracker.elapsed, 0);
		scoreBoard.SetDistance(SharedInfo.mainPlayer.y);
		if(modular.hasUpdate){
			modular.GetUpdate();
			foreach(MiniGameWall wall in walls){
				wall.CheckMoved(heightPerDifficulty);
			}
		}
		
		if(!scoreBoard.ShowTime()){
			failAudio.PlayEffect(1);
			scoreBoard.FullReset();
			SharedInfo.mainPlayerController.QuickDeath();
			foreach(MiniGameWall wall in walls){
				wall.Reset();
			}
		}
	}
}
