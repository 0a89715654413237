/*
 * Computes credit rewards for time trials and minigames and hands them to the MenuActionReward on
 * the same object. A time trial pays only when its time beats the level goal, and pays half when
 * it is not a high score. A minigame pays its score times a per-level multiplier. When there is no
 * reward, the pause menu reopens.
 */
using UnityEngine;

public class RewardsManager : MonoBehaviour 
{		
	MenuActionReward menu;

	public int[] timeTrialGoals;
	public int[] timeTrialRewards;
	public float[] miniGameMultiplier;
	public Renderer newHighScore;
	
	void Start ()
	{
		menu = GetComponent<MenuActionReward>();
		newHighScore.enabled = false;
	}

	public int RetroActiveTimeTrials()
	{
		int total = 0;
		for(int i = 0; i < timeTrialGoals.Length; i++)
		{
			// A time of zero is skipped, so unplayed trials earn nothing.
			if(StatisticTracker.TimeTrialSeconds(i) != 0)
			{
				if(StatisticTracker.TimeTrialSeconds(i) < timeTrialGoals[i])
				{
					total += timeTrialRewards[i];
				}
			}
		}

		return total;
	}

	public int RetroActiveGates()
	{
		int total = StatisticTracker.RetroActiveStar();
		return total*3;
	}

	public void EndTimeTrial(int level, int timeTotal, string title, bool highScore)
	{
		newHighScore.enabled = highScore;
		
		if(timeTotal < timeTrialGoals[level])
		{												
			int total = timeTrialRewards[level];

			if(!highScore)
			{
				// A reward of 25 pays 12 without a high score, because the cast truncates 12.5.
				total = (int)(total*0.5f);
			}
						
			menu.Reward(title,total);			
			menu.myConfirm.Show();	
			SharedInfo.sharedSettings.ShowPauseMenu(false);
		}
		else
		{
			SharedInfo.sharedSettings.ShowPauseMenu(true);
		}
	}
	
	public void EndMiniGame(int level, int scoreTotal, string title)
	{

		newHighScore.enabled = StatisticTracker.miniGames.CheckHighScore(level, scoreTotal);

		if(scoreTotal > 0)
		{
			menu.Reward(title,(int)(scoreTotal*miniGameMultiplier[level]));			
			menu.myConfirm.Show();	
			SharedInfo.sharedSettings.ShowPauseMenu(false);
		}
		else
		{
			SharedInfo.sharedSettings.ShowPauseMenu(true);
		}
	}
}
