/*
 * Shows a reward title and credit amount. On confirmation it adds the credits to the coin balance,
 * refreshes the product display, then either reopens the pause menu or activates the linked action
 * list.
 */
using UnityEngine;

public class MenuActionReward : MenuAction 
{		
	public TextMesh title;
	public TextMesh creditText;
	public int credits = 0;
	public bool showPause = false;
	public MenuConfirm myConfirm;
	public MenuListActions action;

	public void Reward(string titleIn, int creditsIn)
	{		
		title.text = titleIn;
		credits = creditsIn;
		creditText.text = ""+credits;
	}

	public override void Action(bool result)
	{	
		StatisticTracker.AddCoins(credits);
		SharedInfo.virtualProductManager.UpdateDisplay();
		

		if(showPause)
		{
			SharedInfo.sharedSettings.ShowPauseMenu(true);
		}
		else if(action != null)
		{
			action.Activated(0);
		}		
	}
}
