/*
 * Chooses the loading tip: short tip 0 for level 2, a random short tip when the scene maps to a
 * level, and a blank tip otherwise.
 */
using UnityEngine;

public class LoadingTipsRR : LoadingTips 
{		
	public override void LoadingBegin(int level)
	{				
		if(level == 2)
		{
			SelectShortTip(0);
		}
		else
		if(StatisticTracker.GetSceneLevel(level) != -1)
		{
			RandomShort();
		}
		else
		{
			ShowBlankTip();
		}
	}	
}
