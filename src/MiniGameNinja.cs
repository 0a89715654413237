/*
 * Runs the ninja mini game in rounds. Each round staggers spawn timers to throw FallingBreakables
 * from five spawn points, using the spawn count of the active difficulty tier. When nothing
 * remains alive, a 0.3-second wait locks the pull button and wall. Gripping the wall then starts
 * the next round, with difficulty chosen from the score. Timing out or the player reaching the
 * remote trigger fails and resets everything.
 */
using UnityEngine;

/// <summary>
/// One difficulty tier: the score at which it begins, how many items each round spawns and the wall
/// difficulty to use.
/// </summary>
[System.Serializable]
public class MiniGameNinjaDifficulty{
	public int startAtSet;
	public int numberOfSpawns;
	public int wallDifficutly;
	
}

public class MiniGameNinja : CUMonoBehaviour, RemoteTriggerReciever{
	
	public Transform left;
	public Transform center;
	public Transform right;
	public Transform bottomLeft;
	public Transform bottomRight;
	
	FallingBreakable[] roster;
	Spawnable lastSpawned;
	SpawnPack pack;
	
	/// <summary>
	/// Holds five timers, so no tier may ask for more than five spawns.
	/// </summary>
	Timer[] nextSpawn;
	bool  reverseOrder;
	NonRepeatingRandom nrRandom;
	
	public MiniGameScoreBoard scoreBoard;
	public MiniGameButton pull;
	public MiniGameWall wall;
	
	public MiniGameNinjaDifficulty[] difficultySettings;
	public int difficulty;
	public AudioEffect failAudio;
	Timer wait;
	public int wallResetFreq = 5;
	// Use this for initialization
	void Start (){
		nextSpawn = new Timer[5];
		foreach(Timer timer in nextSpawn){
			timer.Countdown(1);
			timer.End();
		}
		pack = new SpawnPack();
		roster = FindObjectsOfType(typeof(FallingBreakable)) as FallingBreakable[];
		nrRandom = new NonRepeatingRandom();
		nrRandom.SetSize(6);
		
		scoreBoard.FullReset();
		wall.SetupWall();
		// Starting the wait here locks the pull button and wall shortly after load.
		wait.Countdown(.3f);
	}
	
	public override void CentralUpdate (float dt){
		
		bool spawning = false;
		for(int i = 0; i < difficultySettings[difficulty].numberOfSpawns; i++){
			if(nextSpawn[i].isRunning)
				spawning = true;
		}
		
		if(spawning){
			for(int i = 0; i < difficultySettings[difficulty].numberOfSpawns; i++){
				// Each timer that finishes this frame spawns exactly one item.
				if(nextSpawn[i].isRunning && nextSpawn[i].RunEnd(dt)){
					SpawnItem();
					print("SpawnItem " + i);
				}
			}
		}else if(!spawning && CheckRoster()){
			// Not restarted while already counting down.
			if(!wait.isRunning){
				wait.Countdown(.3f);
			}
		}
		if(wait.isRunning && wait.RunEnd(dt)){
			pull.Lock();
			wall.LockAll();
		}
		
		// A new round starts only after the wait has ended, the wall is done spawning and the
		// player is gripping it.
		if(pull.isLock() && !wall.IsSpawning() && wall.isGrip() && !wait.isRunning){
			Reset();
			// Reset has already scheduled spawns using the previous tier's count; the new tier
			// takes effect from the next round.
			SetDifficulty(scoreBoard.scoreCount);
			pull.Unlock();
			wall.UnlockAll();
			wall.Reset();
		}
		if(!scoreBoard.ShowTime()){
			Fail();
		}
		
		
	}
	
	public void Fail(){
		failAudio.PlayEffect(1);
		scoreBoard.FullReset();
			
		wall.Reset();
		
		// All five timers are stopped, not just the current tier's count.
		for(int i = 0; i < nextSpawn.Length; i++){
			nextSpawn[i].End();
		}
		for(int i = 0; i < roster.Length; i++){
			roster[i].TurnOff();
		}
		
		SetDifficulty(0);
		SharedInfo.mainPlayerController.Respawn();
	}
	
	/// <summary>
	/// Picks the tier with the largest startAtSet not above setsIn; on equal thresholds the later
	/// entry wins. With thresholds 0, 3 and 6 and setsIn 4, tier 1 is chosen. If no threshold fits,
	/// the current tier stays.
	/// </summary>
	public void SetDifficulty(int setsIn){
		int diffSet = 0;
		for(int i = 0; i < difficultySettings.Length; i++){
			if(difficultySettings[i].startAtSet <= setsIn && difficultySettings[i].startAtSet >= diffSet){
				diffSet = difficultySettings[i].startAtSet;
				difficulty = i;
			}
		}
		wall.difficulty = difficultySettings[difficulty].wallDifficutly;
	}
	
	public bool CheckRoster(){
		int remaining = 0;
		for(int i = 0; i < roster.Length; i++){
			if(roster[i].IsAlive()){
				remaining ++;
			}
		}
		scoreBoard.ShowCount(remaining);
		if(remaining == 0)
			return true;
		
		return false;
	}
	
	public void Reset(){
		nrRandom.Reset();
		pull.Release();
		for(int i = 0; i < difficultySettings[difficulty].numberOfSpawns; i++){
			print ("Reset " + i);
			// Staggers spawns by 0.01 seconds: timer 0 fires at once, timer 2 after 0.02 seconds.
			nextSpawn[i].Countdown(i*.01f);
		}
	}
	
	public Transform SpawnItem(){

		// Random.Range with ints excludes the upper bound, so the scan starts below the last
		// index.
		int rand = Random.Range(0, roster.Length - 1);
		
		for(int i = 0; i < roster.Length; i++){
			// The modulo wraps the scan so each roster entry is tried once, beginning at rand.
			int idx = (i + rand)%roster.Length;
			Spawnable item = roster[idx];
			// Takes the first item that is dead, needs no force and is no harder than the wall
			// allows; returns null if none qualifies.
			if(item != null && !item.IsAlive() && !item.RequiresForce() && wall.difficulty >= item.GetDifficulty()){
				lastSpawned = item;
				Transform spawned = Respawn();
				if(spawned != null && SharedInfo.cameraFocus.OnScreen(spawned.position)){
					SharedInfo.effectsMarket.SpawnAtPosition(spawned.position, Effect.EffectType.SMOKE);
				}
				return spawned;
			}
		}
		return null;
		
	}
	
	private Transform Respawn(){
		return lastSpawned.SpawnInSpace(ChooseSpawnPoint(), pack);
	}
	
	private Transform  ChooseSpawnPoint(){
		int rand = nrRandom.GetNext();
		
		// Any value other than 0, 2, 3 or 4 goes to the center. Side and center spawns get an
		// upward speed of 0 to 5. The bottom points launch at 20, and bottom-left also drifts
		// right at 2.
		switch(rand){
		case 0:
			pack.velocity = new Vector3(0, Random.value*5, 0);
			return left;
		
		case 2:
			pack.velocity = new Vector3(0, Random.value *5, 0);
			return right;
		case 3:
			pack.velocity = new Vector3(2, 20, 0);
			return bottomLeft;
		case 4:
			pack.velocity = new Vector3(0, 20, 0);
			return bottomRight;
		default:
			pack.velocity = new Vector3(0, Random.value*5, 0);
			return center;
		}
	}
	
	public void RemoteTrigger(Collider other, int idx){
		if(other.tag == "Player"){
			Fail();
		}
		else if(other.tag == "Attackable"){
		}
	}
}
