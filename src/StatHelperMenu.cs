/*
 * Sets up the main menu from saved player progress. Awake registers it with StatisticTracker,
 * finds the MenuTint, and shows the debug-only items only in debug. Start sets the campaign label,
 * target level, purchase offer, tint, time-trial records and level-select entries. Update then
 * switches the other menu buttons on or off during its first frame only, and debug mode forces
 * every button on.
 */
using UnityEngine;

public class StatHelperMenu : MonoBehaviour {

	public TextMesh loadCampaign;
	public UserInterfaceItem loadCampaignLevel;

	public VirtualPurchaseItem campaignPurchase;

	public Renderer loadCampaignDisplay;

	public ReActivateMe loadComic;
	public ReActivateMe loadGameCenter;
	public ReActivateMe loadLevelSelect;
	public ReActivateMe loadMiniGames;
	public ReActivateMe loadTimeTrials;

	public GameObject[ ] levelSelect;
	public GameObject[ ] showOnDebug;
	public TextMesh[ ] timeTrials;

	bool start = false;

	MenuTint tint;

	// Use this for initialization
	void Awake () {
		StatisticTracker.menu = this;
		tint = (MenuTint)FindObjectOfType(typeof(MenuTint));

		foreach (GameObject item in showOnDebug) {
			item.renderer.enabled = StatisticTracker.debug;
			item.collider.enabled = StatisticTracker.debug;
		}
	}

	/// <summary>
	/// The start flag makes this body run only once, on the first Update after Start.
	/// </summary>
	void Update() {
		if (!start) {
			start = true;

			SetMenuItem(loadComic, !StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START));
			SetMenuItem(loadGameCenter, !StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START));
			SetMenuItem(loadMiniGames, StatisticTracker.player.IsLevelUnlock(5));
			SetMenuItem(loadTimeTrials, !StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START));
			SetMenuItem(loadLevelSelect, !StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START));
		}
	}

	void Start () {
		NativeInterface.Start();
		if (StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.COMPLETE) || StatisticTracker.player.IsLevelUnlock(StatisticTracker.GetLevelScene(1))) {
			RateMe.CheckRateChances();
		}

		if (StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.CONTINUE)) {
			loadCampaign.text = "continue";
		} else if ( StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START)) {
			loadCampaign.text = "wake up";
		} else {
			loadCampaign.text = "replay";
		}

		// A saved level of 0 is raised to 1 and saved before the campaign button takes it as its
		// target.
		if (StatisticTracker.player.level.item == 0) {
			StatisticTracker.player.level.item = 1;
			StatisticTracker.player.level.SaveItem();
		}
		loadCampaignLevel.idx = StatisticTracker.player.level.item;
		(loadCampaignDisplay.GetComponent("SetLevelInfo") as SetLevelInfo).level = loadCampaignLevel.idx;

		// The purchase offer changes only for continuing players who have unlocked level 5. Below
		// level 2's scene they get one product and above that scene plus 2 another; in between,
		// the value already set is kept.
		if (StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.CONTINUE) && StatisticTracker.player.IsLevelUnlock(5)) {
			if (StatisticTracker.player.level.item < StatisticTracker.GetLevelScene(2)) {
				campaignPurchase.productName = "Rise.SaltySprocket";
			} else if (StatisticTracker.player.level.item > StatisticTracker.GetLevelScene(2) + 2) {
				campaignPurchase.productName = "Rise.TerraBotPrime";
			}
		}

		if (tint) {
			tint.SetGoRed(StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.COMPLETE) || StatisticTracker.player.IsLevelUnlock(5) || StatisticTracker.debug);
		}

		for (int i = 0; i < timeTrials.Length; i++) {
			timeTrials[i].text = StatisticTracker.GetTimeTrialRecordFormatted(i);
		}

		VirtualBank.BroadCast();
		// In debug, returning here also skips the level-select locks, the product display update
		// and the notifyParents message.
		if (StatisticTracker.debug) { return; }
		for (int i = 0; i < levelSelect.Length; i++) {
			// A new player has every entry locked; a continuing player has only the entries whose
			// target index is above the saved level locked.
			if (StatisticTracker.player.state.item == 0 || (StatisticTracker.player.state.item == 1 && (levelSelect[i].GetComponent("UserInterfaceTouch") as UserInterfaceTouch).idx > StatisticTracker.player.level.item)) {
				if (!StatisticTracker.debug) { SetMenuItem(levelSelect[i], false); }
			}
		}

		SharedInfo.virtualProductManager.UpdateDisplay();
		Messenger.Invoke("notifyParents");
	}

	/// <summary>
	/// Both overloads ignore a null menu and treat debug as if setTo were true.
	/// </summary>
	public void SetMenuItem(ReActivateMe menu, bool setTo) {
		if (menu == null) { return; }
		Debug.Log("SetMenuItem "+ menu.name + " bool:" + setTo);
		if (StatisticTracker.debug || setTo) { menu.ReActivate();}
		else { menu.DeActivate(); }
		
	}

	public void SetMenuItem(GameObject menu, bool setTo) {
		if (menu == null) { return; }
		
		menu.SetActiveRecursively(StatisticTracker.debug || setTo);
		if (menu.collider != null) {
			menu.collider.enabled = StatisticTracker.debug || setTo;
		}
	}
}
