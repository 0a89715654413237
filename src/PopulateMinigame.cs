/*
 * Activating the item fills the linked minigame helper with entry miniIdx.
 */
using UnityEngine;

public class PopulateMinigame : UserInterfaceUtility 
{
	public StatHelperMinigame minigame;
	public int miniIdx = 0;

	public override void Activated(int idx)
	{
		minigame.PopulateMiniGame(miniIdx);
	}
}
