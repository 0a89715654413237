using UnityEngine;

/**
	This class provides functionality to help navigate between gates

	Next Gate - Switch to the next gate if it has been unlocked for free roam
	Skip - Skip to the next gate, used to replace next gate for normal gated sections
	Previous Gate - Switch to the previous gate, used to free roam in older levels in gated sections

	A GateNavigation object is used to let the system know if this route is navigable at all.

	It listens for the paused event, it only uses ACTIVATE events so ignores the press events.
	
	When pause is close, it enables and disables the buttons appropriately. 

**/
public class GateNavigation : CUMonoBehaviour, UserInterfaceListener
{	
	public UserInterfaceItem nextGate; // next gate event
	public UserInterfaceItem resetGate; // reset this gate event
	public UserInterfaceItem prevGate; // prev gate event
	public UserInterfaceItem skipGate; // skip to next gate event

	GameObject nextObject;
	GameObject prevObject;

	/// <summary>
	/// Button codes: next is 1, reset is 2 and prev stays 0. Skip shares next's code, so Activated
	/// treats skip and next the same way.
	/// </summary>
	int next = 1;
	int reset = 2;
	int prev;

	bool start;
	
	void Start ()
	{
		if(nextGate != null)
		{
			nextGate.AddListener(this);
			nextGate.idx = next;
		}
		if(skipGate != null)
		{
			skipGate.AddListener(this);
			skipGate.idx = next;	
		}
		if(prevGate != null)
		{			
			prevGate.AddListener(this);	
			prevGate.idx = prev;
		}
		if(resetGate != null)
		{			
			resetGate.AddListener(this);
			resetGate.idx = reset;
		}	

		// The pauseMenu event carries (paused, blockSelect). This listener is removed again in
		// OnDestroy.
		Messenger<bool,bool>.AddListener("pauseMenu", SwitchNavigation);
	}
	
	void OnDestroy()
	{	
		Messenger<bool,bool>.RemoveListener("pauseMenu", SwitchNavigation);
	}
	
	public void SwitchNavigation(bool newPause, bool blockSelect)
	{				
		if(blockSelect)
		{
			// In a time trial or mini-game that has not started, opening pause fires the reset
			// action and leaves the buttons as they are.
			if(StatisticTracker.levelType == StatisticTracker.LevelType.TIMETRAIL || StatisticTracker.levelType == StatisticTracker.LevelType.MINIGAME)
			{
				if(!StatisticTracker.start)
				{
					if(resetGate != null && newPause)
					{
						resetGate.SendAction(InteractionType.ACTIVATE,Vector3.zero);
					}

					return;
				}
			}
		}
		
		bool isRevisit = StatisticTracker.levelType == StatisticTracker.LevelType.REVISIT;
		bool isGated = StatisticTracker.levelType == StatisticTracker.LevelType.GATED;		
		bool complete = StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.COMPLETE);

		if(nextGate != null)
		{
			// Next and previous show only while paused, and only in a revisit level or a completed
			// gated level.
			nextGate.gameObject.SetActiveRecursively( (isRevisit || (complete && isGated) ) && newPause );
		}

		if(prevGate != null)
		{
			prevGate.gameObject.SetActiveRecursively( ( isRevisit || (complete && isGated) ) && newPause );
		}

		if(skipGate != null)
		{
			// Skip shows only while paused in a gated level that is not yet complete, so it never
			// shows together with next or previous.
			skipGate.gameObject.SetActiveRecursively( !isRevisit && isGated && newPause && !complete );
		}
	}

	public void Activated(int idx)
	{
		Debug.Log("GateNavigation - Activated");

		// A reset while no time has elapsed is ignored.
		if(StatisticTracker.elapsed == 0 && idx == reset)
		{
			return;
		}

		SharedInfo.mainPlayerController.GripRelease();

		if(prev == idx)
		{
			
			SpawnPoint newSpawn = SharedInfo.verticalGating.GetPrevSpawn();
			
			if(newSpawn != null)
			{											
				// Uses the current spawn point's gateIdx, so the old gate must be reset before
				// spawnPoint is reassigned.
				SharedInfo.verticalGating.GetGate(SharedInfo.mainPlayerController.spawnPoint.gateIdx).ResetGate();
				SharedInfo.mainPlayerController.spawnPoint = newSpawn;
			}
		}
		else
		if(next == idx)
		{
			Debug.Log("GateNavigation - NextGate");

			SpawnPoint newSpawn = SharedInfo.verticalGating.GetNextSpawn();

			if(newSpawn != null)
			{											
				SharedInfo.mainPlayerController.spawnPoint = newSpawn;
			}
		}
		else
		if(StatisticTracker.levelType == StatisticTracker.LevelType.TIMETRAIL || StatisticTracker.levelType == StatisticTracker.LevelType.MINIGAME)
		{
			// Any other code in a time trial or mini-game restarts at the time-trial spawn. It
			// resets gate 1 and the statistics, and a mini-game also clears the scoreboard.
			SpawnPoint newSpawn = SharedInfo.verticalGating.GetTimeTrialSpawn();
			
			if(newSpawn != null)
			{											
				SharedInfo.verticalGating.GetGate(1).ResetGate();
				SharedInfo.mainPlayerController.spawnPoint = newSpawn;
				StatisticTracker.Reset();
			}

			if(StatisticTracker.levelType == StatisticTracker.LevelType.MINIGAME)
			{			
				SharedInfo.scoreboard.FullReset();
			}

			SharedInfo.sharedSettings.pauseSlider.SwitchPauseMenu();
		}
		
		// Every branch ends here, so a reset elsewhere simply respawns at the current spawn and
		// unpauses.
		SharedInfo.mainPlayerController.Respawn();
		SharedInfo.mainPlayerController.spawnPoint.Respawn();				
		SharedInfo.mainPlayerController.Pause(false);
	}

	public void Selected(int idx)
	{

	}

	public bool isBlockable(){
		return true;
	}
	
	public override void CentralUpdate(float dt)
	{

	}
}
