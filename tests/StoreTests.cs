/*
 * Tests for the in-menu store: coin purchases, refusals, consumables, real-money packs and reading
 * the product table. Store builds the product manager with its confirm and warning pop-ups, the
 * purchase action and the balance label, runs the caller's item setup, then adds the menu camera,
 * listens for showPauseMenu and runs a first frame. Each test taps a product with Tap, answers the
 * pop-up with Answer once it has slid in, and checks PlayerPrefs, the bank balance and the labels.
 * The product tables are CSV rows whose first two fields are the product name and its price.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J17 store and purchases.</summary>
public class StoreTests : Game
{
	Camera cam;
	VirtualProductManager manager;
	MenuActionVirtualPurchase action;
	TextMesh balance;
	/// <summary>
	/// Collects each showPauseMenu value as "pause True" or "pause False" in the order it arrives.
	/// </summary>
	List<string> events = new List<string>();

	/// <summary>A file shipped under data/, as the inspector would hand it over.</summary>
	/// <summary>A pop-up with yes and no buttons, sliding from off screen to `shown`.</summary>
	static MenuConfirm PopUp(string name, Vector3 shown, MenuAction confirmAction)
	{
		MenuConfirm popUp = Add<MenuConfirm>(name);
		popUp.show = new GameObject("Show").transform;
		popUp.show.position = shown;
		popUp.hide = new GameObject("Hide").transform;
		// The pop-up starts hidden, 40 units above its shown point.
		popUp.hide.position = popUp.transform.position = shown + new Vector3(0, 40, 0);
		popUp.confirmAction = confirmAction;
		popUp.confirm = Button("Yes", popUp.hide.position).GetComponent<UserInterfaceTouch>();
		popUp.deny = Button("No", popUp.hide.position + Vector3.right * 1.5f).GetComponent<UserInterfaceTouch>();
		// Both buttons are parented to the pop-up so they move with it as it slides to its shown
		// point.
		popUp.confirm.transform.parent = popUp.deny.transform.parent = popUp.transform;
		return popUp;
	}

	VirtualPurchaseItem Item(string product, Vector3 position)
	{
		// Each item is a tappable button; its display and locked objects let the tests see how it
		// is shown.
		VirtualPurchaseItem item = Button(product, position).AddComponent<VirtualPurchaseItem>();
		item.productName = product;
		item.priceLabel = item.gameObject.AddComponent<TextMesh>();
		item.displayProduct = new GameObject("Display");
		item.locked = new GameObject("Locked");
		return item;
	}

	/// <summary>Base, the product manager with its pop-ups, the balance label and the menu input set.</summary>
	void Store(TextAsset products, Action items, float firstFrame = 0.1f)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			action = Add<MenuActionVirtualPurchase>("Purchase");
			action.nameText = action.gameObject.AddComponent<TextMesh>();
			action.costText = new GameObject("Cost").AddComponent<TextMesh>();
			action.descText = new GameObject("Desc").AddComponent<TextMesh>();
			manager = Add<VirtualProductManager>("Products");
			manager.virtualProducts = products;
			manager.virtualPurchase = action;
			manager.confirm = PopUp("Confirm", new Vector3(0, -2, 10), action);
			manager.priceWarning = PopUp("Warning", new Vector3(0, -4, 10), null);
			Add<MenuListActions>("Lists").gameObject.AddComponent<AddStaticStoreMenu>();
			balance = Add<BankBalanceUpdate>("Bank").bankBalance = new GameObject("Balance").AddComponent<TextMesh>();
			items();
			// The menu camera is added last, after the items exist.
			cam = MenuInput(false);
		});
		Messenger<bool>.AddListener("showPauseMenu", delegate(bool on) { events.Add("pause " + on); });
		// firstFrame lets a test choose the first step; the real-money test uses 0.25 s so that
		// the store's opening wait lands on whole frames.
		Host.Frame(firstFrame);
	}

	/// <summary>Taps the pop-up's button once it has slid in.</summary>
	void Answer(MenuConfirm popUp, bool yes)
	{
		// Six 0.1 s frames give the pop-up time to slide in before the tap.
		Host.Frames(6, 0.1f);
		Tap(cam, yes ? popUp.confirm : popUp.deny);
		Host.Frame(0.1f);
	}

	[Fact]
	public void CoinPurchasesUnlockItemsAndWithdrawTheBalance()
	{
		PlayerPrefs.SetInt("Player-coinTotal", 1000);
		VirtualPurchaseItem wall = null, ninja = null, temple = null;
		VirtualProductDeputy deputy = null;
		MenuAudio audio = null;
		Store(Shipped("VirtualProducts.csv"), delegate {
			wall = Item("MiniGame.AutoWall", new Vector3(-2.5f, 3, 10));
			ninja = Item("MiniGame.LogNinja", new Vector3(0, 3, 10));
			temple = Item("TimeTrial.NoctuTemple", new Vector3(2.5f, 3, 10));
			deputy = Add<VirtualProductDeputy>("Deputy");
			deputy.numTimeTrials = deputy.gameObject.AddComponent<TextMesh>();
			deputy.numMiniGames = new GameObject("MiniGames").AddComponent<TextMesh>();
			deputy.numExpansions = new GameObject("Expansions").AddComponent<TextMesh>();
			audio = Add<MenuAudio>("Audio");
			audio.tap = audio.activate = audio.gameObject.AddComponent<AudioSource>();
			audio.fail = new GameObject("Fail").AddComponent<AudioSource>();
			audio.fail.clip = new AudioClip("fail", 1);
		});
		Tap(cam, wall);
		// A tap runs PurchaseItem, then Purchase, then Confirm, and fills the action's texts from
		// the table row.
		Assert.Equal(new[] { "PurchaseItem", "Purchase", "Confirm" }, Host.log.FindAll(l => l.StartsWith("Purchase") || l == "Confirm"));
		Assert.True(manager.confirm.showMe);
		Assert.Equal("Auto Wall", action.nameText.text);
		Assert.Equal("300", action.costText.text);
		Assert.Equal("Break every block on the wall" + Environment.NewLine + "before the clock runs out", action.descText.text);

		Answer(manager.confirm, true);
		Assert.Equal(1, PlayerPrefs.GetInt("MiniGame.AutoWall"));
		// 1000 minus the wall's 300 leaves 700 in both the saved total and the label.
		Assert.Equal(700, PlayerPrefs.GetInt("Player-coinTotal"));
		Assert.Equal("700", balance.text);
		Assert.False(wall.displayProduct.active);
		Assert.True(ninja.displayProduct.active);
		// The temple trial waits for level 2: it shows its lock and is left out of the count.
		Assert.Equal("200", temple.priceLabel.text);
		Assert.True(temple.locked.active);
		// The mini-game count shows only what is still for sale and unlocked: LogNinja gives "1",
		// and the locked temple leaves the trial count at "0".
		Assert.Equal("1", deputy.numMiniGames.text);
		Assert.Equal("0", deputy.numTimeTrials.text);

		// A bought item no longer answers; a locked one fails without a purchase.
		Host.log.Clear();
		Tap(cam, wall);
		Tap(cam, temple);
		Assert.DoesNotContain("Purchase", Host.log);
		Assert.True(audio.fail.isPlaying);

		// Buying LogNinja for 300 brings the balance from 700 to 400 and the mini-game count to
		// "0".
		Tap(cam, ninja);
		Answer(manager.confirm, true);
		Assert.Equal(1, PlayerPrefs.GetInt("MiniGame.LogNinja"));
		Assert.Equal("400", balance.text);
		Assert.Equal("0", deputy.numMiniGames.text);
	}

	[Fact]
	public void RefusedPurchasesChangeNothingAndConsumablesSellAgain()
	{
		PlayerPrefs.SetInt("Player-coinTotal", 300);
		VirtualPurchaseItem costumes = null, wall = null;
		VirtualPurchaseConsumable coins = null;
		// Each row has six fields: name, price, title, description, a number and a closing field.
		Store(new TextAsset("Expansions.Costumes,400,Costumes,Wear,0,-\nMiniGame.AutoWall,300,Wall,Climb,0,-\nCoins,100,Coin Pack,Coins,0,-"), delegate {
			costumes = Item("Expansions.Costumes", new Vector3(-2.5f, 3, 10));
			wall = Item("MiniGame.AutoWall", new Vector3(0, 3, 10));
			coins = Button("Coins", new Vector3(2.5f, 3, 10)).AddComponent<VirtualPurchaseConsumable>();
			coins.productName = "Coins";
			coins.priceLabel = coins.gameObject.AddComponent<TextMesh>();
			coins.activateConsumable = Make("Deposit", typeof(UserInterfaceTouch), typeof(AddMoney)).GetComponent<UserInterfaceTouch>();
			coins.activateConsumable.gameObject.active = false;
		});

		// Dearer than the balance: the warning, not the confirm.
		Tap(cam, costumes);
		Assert.True(manager.priceWarning.showMe);
		Assert.False(manager.confirm.showMe);
		// Exactly the balance is affordable; declining it reopens the pause menu and buys nothing.
		Tap(cam, wall);
		Assert.True(manager.confirm.showMe);
		Answer(manager.confirm, false);
		Assert.Equal(new[] { "pause False", "pause False", "pause True" }, events);
		Assert.Equal(0, PlayerPrefs.GetInt("Expansions.Costumes") + PlayerPrefs.GetInt("MiniGame.AutoWall"));
		// Declining buys nothing, and the balance stays at 300.
		Assert.Equal(300, VirtualBank.balance.item);

		// A consumable wakes its action and stays on sale.
		Tap(cam, coins);
		// Paying 100 leaves 200, and the label shows 1200, so the woken deposit added 1000; the
		// consumable keeps its price and opens the confirm again.
		Answer(manager.confirm, true);
		Assert.True(coins.activateConsumable.gameObject.active);
		Assert.Equal("100", coins.priceLabel.text);
		Assert.Equal("1200", balance.text);
		Tap(cam, coins);
		Assert.True(manager.confirm.showMe);
	}

	[Fact]
	public void RealMoneyPacksCreditOnlyWhatTheStoreReportsPaid()
	{
		PlayerPrefs.SetInt("Player-coinTotal", 100);
		VirtualStore store = null;
		RealPurchase[] packs = new RealPurchase[4];
		GameObject restore = null;
		int noAds = 0;
		Store(new TextAsset("Expansions.Costumes,400,Costumes,Wear,0,-"), delegate {
			store = Add<VirtualStore>("Store");
			store.gameObject.AddComponent<VirtualProductSetup>().store = store;
			store.purchaseInterface = new UserInterfaceTouch[4];
			for (int i = 0; i < 4; i++)
			{
				packs[i] = Button("Pack", new Vector3(i * 1.5f - 2.25f, 0, 10)).AddComponent<RealPurchase>();
				packs[i].price = packs[i].gameObject.AddComponent<TextMesh>();
				packs[i].matState = new MaterialState();
				packs[i].matState.State = packs[i].gameObject.AddComponent<MeshRenderer>();
				// Packs 0 to 2 are credit packs and pack 3 removes ads; all four credit 500, and
				// each touch idx matches its slot in purchaseInterface.
				packs[i].myType = i < 3 ? RealPurchase.PurchaseType.CREDITS : RealPurchase.PurchaseType.REMOVE_ADS;
				packs[i].virtualCredit = 500;
				(store.purchaseInterface[i] = packs[i].GetComponent<UserInterfaceTouch>()).idx = i;
			}
			restore = Button("Restore", new Vector3(0, 3, 10));
			restore.AddComponent<VirtualStoreRestore>().myStore = store;
		}, 0.25f);
		Messenger.AddListener("purchase:noads", delegate { noAds++; });
		// Setup has registered the store with the manager and set the shared store menu before any
		// test step.
		Assert.Same(store, manager.store);
		Assert.NotNull(SharedInfo.storeMenu);

		// The store's 1 s opening wait, run in four frames of 0.25 s, lands on its goal and opens it.
		Host.Frames(2, 0.25f);
		Assert.NotEqual("$$$$", packs[3].price.text);
		Host.Frame(0.25f);
		Assert.Equal("$$$$", packs[3].price.text);

		// The billing stand-in answers unpaid: nothing is credited.
		Tap(cam, packs[0]);
		Host.Frames(3, 0.1f);
		// The tap asks for exactly products[0]; the balance stays at 100 until that purchase is
		// reported.
		Assert.Equal(new[] { CALVEVELStoreInterface.listener.products[0] }, IABAndroid.purchasesAsked);
		Assert.Equal(100, VirtualBank.balance.item);

		// A success for the credit pack adds 500, so 100 becomes 600, and fires no purchase:noads.
		IABAndroid.ReportPurchaseSucceeded(IABAndroid.purchasesAsked[0]);
		Host.Frames(3, 0.1f);
		Assert.Equal(600, PlayerPrefs.GetInt("Player-coinTotal"));
		Assert.Equal(0, noAds);

		Tap(cam, packs[3]);
		// The remove-ads pack sets NoAds, fires purchase:noads once and still credits its 500, so
		// 600 becomes 1100.
		IABAndroid.ReportPurchaseSucceeded(IABAndroid.purchasesAsked[1]);
		Host.Frame(0.1f);
		Assert.Equal(CALVEVELStoreInterface.listener.products[3], IABAndroid.purchasesAsked[1]);
		Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
		Assert.Equal(1, noAds);
		Assert.Equal(1100, PlayerPrefs.GetInt("Player-coinTotal"));

		Tap(cam, restore.transform);
		Assert.Contains("transactionsRestoredEvent", Host.log);
	}

	[Fact]
	public void AProductTableWithACommaInItsTextAnEmptyFieldAndATrailingNewlineIsRead()
	{
		VirtualPurchaseItem costumes = null, wall = null;
		// The costumes row ends in an empty field, the wall's description holds a comma and so
		// splits into an extra field, and the text ends with a newline; both prices must still
		// reach their labels.
		Store(new TextAsset("Expansions.Costumes,400,Costumes,Wear,0,\nMiniGame.AutoWall,300,Wall,Climb, jump and run,0,-\n"), delegate {
			costumes = Item("Expansions.Costumes", new Vector3(0, 3, 10));
			wall = Item("MiniGame.AutoWall", new Vector3(0, 6, 10));
		});
		// UpdateDisplay is called again on top of the first frame before the labels are checked.
		manager.UpdateDisplay();
		Assert.Equal("400", costumes.priceLabel.text);
		Assert.Equal("300", wall.priceLabel.text);
	}
}
