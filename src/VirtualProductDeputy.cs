/*
 * Keeps menu product counts and retroactive reward prompts in step with Messenger events. Start
 * subscribes the three handlers. CheckNumbers fills three text fields by counting roster entries
 * that are purchasable, unlocked for the player, and whose name contains a type word.
 */
using UnityEngine;

public class VirtualProductDeputy : MonoBehaviour {
	public RewardsRetroActive retrowards;
	public TextMesh numTimeTrials;
	public TextMesh numMiniGames;
	public TextMesh numExpansions;
	
	private void Start() {
		Messenger.AddListener("virtualProductManager", ProductManager);
		Messenger.AddListener("updateProductDisplay", CheckNumbers);
		Messenger.AddListener("showRetroRewards", ShowRetroWards);
	}
	
	private void onDisable() {
		Messenger.RemoveListener("virtualProductManager", ProductManager);
		Messenger.RemoveListener("updateProductDisplay", CheckNumbers);	
		Messenger.RemoveListener("showRetroRewards", ShowRetroWards);
	}
	
	private void ProductManager() {

	}
	
	public void ShowRetroWards() {
		if (RewardsRetroActive.showMe) {
			retrowards.Show();
		}
		if (RewardsRetroActive.sorry) {
			retrowards.SorryForBug();
		}
	}
	
	/// <summary>
	/// During gameplay, or when the text fields are missing, it unsubscribes the handlers instead
	/// of updating.
	/// </summary>
	public void CheckNumbers() {
		if (SharedInfo.levelSettings.gameOn || numTimeTrials == null) {
			onDisable();
			return;
		}
		numTimeTrials.text = string.Empty + NumberOfProductsOfType("TimeTrial");
		numMiniGames.text = string.Empty + NumberOfProductsOfType("MiniGame");
		numExpansions.text = string.Empty + NumberOfProductsOfType("Expansions");
	}
	
	/// <summary>
	/// Matching is a case-sensitive substring test, so any product name containing the type word
	/// counts toward that type.
	/// </summary>
	public int NumberOfProductsOfType(string typeName) {
		VirtualPurchaseItem[] roster = SharedInfo.virtualProductManager.roster;
		int total = 0;
		for (int idx = 0; idx < roster.Length; idx++) {
			if (roster[idx].purchaseable 
				&& StatisticTracker.player.IsLevelUnlock(roster[idx].lockUntil) 
				&& (roster[idx].productName.Contains(typeName))) {
				total ++;
			}
		}
		
		return total;
	}
	
}
