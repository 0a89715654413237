/*
 * Shows only the purchase item for the chosen minigame and refreshes its status; an index outside
 * playMe throws.
 */
using UnityEngine;

public class StatHelperMinigame : MonoBehaviour {
	public TextMesh[ ] stats;
	public VirtualPurchaseItem[ ] playMe;

	public void PopulateMiniGame(int miniGame) {
		Debug.Log("PopulateMiniGame " + miniGame);

		for (int i = 0;i < playMe.Length;i++) {
			playMe[i].gameObject.SetActiveRecursively((miniGame == i));
		}
		playMe[miniGame].CheckStatus();
	}
}
