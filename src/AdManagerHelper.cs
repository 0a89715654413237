/*
 * Keeps AdManager.blockAds in step with player progress: ads stay blocked while the gate item is
 * below 3 and the level item is 2 or less, rechecked on each custombuild or loading:begin message.
 */
using UnityEngine;

public class AdManagerHelper : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Messenger.AddListener("custombuild", CustomStart);
		Messenger<int>.AddListener("loading:begin", CustomStart);
	}
	
	void OnDestroy () {
		Messenger.RemoveListener("custombuild", CustomStart);
		Messenger<int>.RemoveListener("loading:begin", CustomStart);
	}
	
	/// <summary>
	/// The level number is ignored; this overload only matches the loading:begin signature.
	/// </summary>
	private void CustomStart(int lvl)
	{
		CustomStart();
	}
	
	
	private void CustomStart()
	{
		AdManager.blockAds = StatisticTracker.player.gate.item < 3 && StatisticTracker.player.level.item <= 2;
	}
}
