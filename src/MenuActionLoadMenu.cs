/*
 * Handles a confirm answer. Yes loads the menu during play and activates the store menu otherwise,
 * and no during play brings back the pause menu.
 */
using UnityEngine;

public class MenuActionLoadMenu : MenuAction 
{
	public override void Action(bool result)
	{
		if(result == true)
		{
			if(SharedInfo.levelSettings.gameOn)
			{
				LoadingFader.GetFader().LoadMenu();
			}
			else
			{
				SharedInfo.storeMenu.Activated(0);
			}
		}
		else
		if(SharedInfo.levelSettings.gameOn)
		{
			SharedInfo.sharedSettings.ShowPauseMenu(true);
		}
	}
}
