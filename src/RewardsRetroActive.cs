/*
 * Prepares a retroactive reward dialog for returning players. On "migration:update" it totals the
 * time-trial and gate rewards, shows each one, and sets the action's credits to their sum plus
 * 500. The static showMe and sorry flags are cleared by Show and SorryForBug as those dialogs
 * open.
 */
using UnityEngine;

public class RewardsRetroActive : MonoBehaviour 
{
	public MenuConfirm confirmRewards;
	public MenuActionReward action;
	public TextMesh timeTrialReward;
	public TextMesh gateReward;
	public static bool showMe = false;
	
	public MenuConfirm sorryForBug;
	public static bool sorry = false;

	void Start()
	{
		// An old player is found by the save migration, which then asks for the rewards.
		Messenger.AddListener("migration:update", UpdateRewards);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("migration:update", UpdateRewards);
	}

	public void UpdateRewards()
	{		
		int total = 0;

		int current = SharedInfo.sharedSettings.rewards.RetroActiveTimeTrials();		
		total += current;		
		timeTrialReward.text = ""+current;

		current = SharedInfo.sharedSettings.rewards.RetroActiveGates();						
		total += current;
		gateReward.text = ""+current;

		action.credits = total+500;		
		showMe = true;
	}

	public void Show()
	{		
		MenuListActions.MenuListPassive(null,0);
		confirmRewards.Show();
		showMe = false;
	}

	public void SorryForBug()
	{
		MenuListActions.MenuListPassive(null,0);
		sorryForBug.Show();
		sorry = false;
	}
}
