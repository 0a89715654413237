/*
 * Tests the closet. Customization equips the saved item of each catalog on the hero from an asset
 * bundle. CustomizationInterface moves the hero to the stage when opened, lets Next and Prev step
 * through items and pages, and saves the choice when closed. Scene builds the hero with a head
 * slot, a Hats catalog with one loaded page and the closet's buttons, then records the customized
 * and customizedOn messages in events. Pages that are not loaded are read from files that
 * BundleFolder writes to a temporary data path, and those tests delete the folder at the end.
 * Loaded waits out any pending load before items are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J19 customization.</summary>
public class CustomizationTests : Game
{
	Customization player;
	CustomizationInterface closet;
	AssetBundleCatalog hats;
	Equipment hero;
	Transform rig, head, stage;
	Camera cam;
	UserInterfaceTouch next, prev, trigger;
	Material on = new Material(Shader.Find("On"));
	/// <summary>
	/// Filled in arrival order by the Messenger listeners added after each build.
	/// </summary>
	List<string> events = new List<string>();

	/// <summary>The hero with a head slot, its Customization with the Hats catalog, the closet and its buttons.</summary>
	void Scene(Action extra)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<SharedSettings>("Shared").levelLoadWait = Add<AssetBundleWait>("Wait");
			Add<GenericAssetBundleLoader>("AssetBundles");
			rig = new GameObject("Rig").transform;
			hero = Add<Equipment>("Hero");
			hero.transform.parent = rig;
			// Hats go on the head slot. Node 0 is the body, and it is put under the rig, where a
			// chosen body clone is later expected.
			head = Slot(hero);
			hero.nodes[0].parent = rig;
			player = Add<Customization>("Player");
			player.equip = hero;
			player.state = new CatalogIndexArray();
			// Catalog index 1. Saved choices go under keys that start with the catalog's name,
			// such as Hats.item.
			hats = Catalog("Hats", 1, Page("hats", true, "HatA", "HatB", "HatC"));
			player.catalogs = new AssetBundleCatalog[] { hats };
			stage = new GameObject("Stage").transform;
			stage.position = new Vector3(0, 0, 30);
			closet = Add<CustomizationInterface>("Closet");
			closet.stage = stage;
			next = Touchable("Next", 2, -2);
			prev = Touchable("Prev", -2, -2);
			closet.catalogs = new CatalogInterface[] { new CatalogInterface() };
			closet.catalogs[0].next = next;
			closet.catalogs[0].prev = prev;
			closet.reset = Touchable("Reset", 0, -4);
			closet.purchase = new VirtualPurchaseItem[0];
			closet.equipState = Add<MeshRenderer>("EquipState");
			closet.equipStateOn = on;
			closet.myWait = Add<AssetBundleWait>("ClosetWait");
			trigger = Touchable("Customize", 0, 2);
			trigger.gameObject.AddComponent<CustomizeTrigger>();
			if (extra != null)
				extra();
			cam = MenuInput(false);
		});
		// Added after the build, so only messages raised in later frames or taps are recorded.
		Messenger<int>.AddListener("customized", delegate(int idx) { events.Add("customized " + idx); });
		Messenger<bool>.AddListener("customizedOn", delegate(bool isOn) { events.Add("customizedOn " + isOn); });
	}

	/// <summary>An Equipment's nodes: 0 the body itself, 1 a head slot; returns the head.</summary>
	static Transform Slot(Equipment body)
	{
		// The slot sits 2 above the body, so equipped items are expected at local position zero
		// under it.
		Transform slot = new GameObject("Head").transform;
		slot.parent = body.transform;
		slot.localPosition = new Vector3(0, 2, 0);
		body.nodes = new EquipNode[] { new EquipNode(), new EquipNode() };
		body.nodes[0].equipped = body.gameObject;
		body.nodes[1].parent = slot;
		body.pairs = new EquipNode[0];
		return slot;
	}

	static UserInterfaceTouch Touchable(string name, float x, float y)
	{
		return Button(name, new Vector3(x, y, 10)).GetComponent<UserInterfaceTouch>();
	}

	static AssetBundleCatalog Catalog(string name, int idx, params AssetBundlePage[] pages)
	{
		AssetBundleCatalog catalog = Add<AssetBundleCatalog>(name);
		catalog.idx = idx;
		catalog.pages = pages;
		return catalog;
	}

	/// <summary>A page of items whose bundle is at hand (loaded) or still to download.</summary>
	static AssetBundlePage Page(string name, bool loaded, params string[] items)
	{
		AssetBundlePage page = new AssetBundlePage();
		page.name = name;
		// A null bundle marks the page as one that still has to be downloaded.
		page.bundle = loaded ? new AssetBundle(name, items) : null;
		page.items = new AssetBundleItem[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			page.items[i] = new AssetBundleItem();
			page.items[i].name = items[i];
			// Products are keyed as page.item, such as hats.HatA, which the purchase and badge
			// tests look up.
			page.items[i].productName = name + "." + items[i];
		}
		return page;
	}

	/// <summary>A temporary data path whose AssetBundles folder holds each bundle (its name, then its items); returns the root.</summary>
	static string BundleFolder(params string[] bundles)
	{
		string root = Path.Combine(Path.GetTempPath(), "j19-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "AssetBundles"));
		// Arguments come in pairs: a bundle file name, then its text with one item name per line.
		for (int i = 0; i < bundles.Length; i += 2)
			File.WriteAllText(Path.Combine(root, "AssetBundles", bundles[i]), bundles[i + 1]);
		// The data path is root/Data, next to the AssetBundles folder.
		Host.SetDataPath(Path.Combine(root, "Data"));
		return root;
	}

	string Worn()
	{
		// Name of the object equipped on node 1, the head slot of whichever body is current.
		return player.equip.nodes[1].equipped.name;
	}

	void Loaded()
	{
		// One frame starts the load, then up to ten more run until Customization stops waiting.
		Host.Frame(0.1f);
		RunUntil(() => !player.IsWaiting(), 10, 0.1f);
	}

	[Fact]
	public void NextPutsEachHatOnTheHeroAndClosingSavesTheChoice()
	{
		Scene(null);
		Loaded();
		GameObject first = hero.nodes[1].equipped;
		// Clones are named after their asset, so HatA(Clone) is item 0 of the hats page.
		Assert.Equal("HatA(Clone)", first.name);
		Assert.Same(head, first.transform.parent);
		Assert.Equal(Vector3.zero, first.transform.localPosition);
		Assert.Equal(Vector3.one, first.transform.localScale);
		Assert.Equal(new[] { "customized 1" }, events);

		Tap(cam, trigger);
		Assert.Equal("customizedOn True", events[1]);
		Assert.Equal(stage.position, hero.transform.position);
		// Opening re-reads the saved choice and puts it on again from the loaded asset.
		Assert.True(first == null);
		Assert.Equal("HatA(Clone)", Worn());
		Assert.Same(on, closet.equipState.sharedMaterial);

		Tap(cam, next);
		Loaded();
		Assert.Equal("HatB(Clone)", Worn());
		Tap(cam, next);
		Loaded();
		Assert.Equal("HatC(Clone)", Worn());

		Tap(cam, trigger);
		Assert.Equal("customizedOn False", events[events.Count - 1]);
		Assert.Equal(4, events.FindAll(e => e == "customized 1").Count);
		Assert.Equal(Vector3.zero, hero.transform.localPosition);
		// Closing saves page 0, item 2, which is the third hat, HatC.
		Assert.Equal(0, PlayerPrefs.GetInt("Hats.page"));
		Assert.Equal(2, PlayerPrefs.GetInt("Hats.item"));
	}

	[Fact]
	public void PrevBeforeTheFirstItemLoadsTheLastPageAndTapsWhileLoadingAreIgnored()
	{
		// The caps page holds CapA and CapB, and its bundle is read from this folder.
		string root = BundleFolder("caps", "CapA\nCapB\n");
		Scene(delegate {
			hats.pages = new AssetBundlePage[] { hats.pages[0], Page("caps", false, "CapA", "CapB") };
		});
		Loaded();
		AssetBundle hatBundle = hats.pages[0].bundle;

		// Before item 0 comes the last item of the last page, whose bundle is downloaded first.
		Tap(cam, prev);
		// Prev from item 0 of page 0 wraps to the last page, whose bundle has to load from disk
		// first.
		RunUntil(() => hats.pages[1].bundle != null, 5, 0.1f);
		Loaded();
		Assert.Equal("CapB(Clone)", Worn());
		// Switching pages unloads the hats bundle.
		Assert.True(hatBundle.unloaded);

		// A second tap while CapA loads is dropped: it would have turned the page again.
		Tap(cam, prev);
		Tap(cam, prev);
		Loaded();
		Assert.Equal("CapA(Clone)", Worn());
		// The page is still 1: the dropped tap did not wrap back to page 0.
		Assert.Equal(1, hats.page);
		Directory.Delete(root, true);
	}

	[Fact]
	public void PagesWhoseNamesShareAStartEachLoadTheirOwnBundle()
	{
		// Two bundles whose names share a start, capes and capes2; capes2 is preloaded.
		string root = BundleFolder("capes", "CapeRed\nCapeBlue\n", "capes2", "CapeGold\n");
		PlayerPrefs.SetInt("Hats.item", 1);
		Scene(delegate {
			AssetBundlePage preloaded = Page("capes2", false, "CapeGold");
			preloaded.preload = true;
			hats.pages = new AssetBundlePage[] { Page("capes", false, "CapeRed", "CapeBlue"), preloaded };
		});
		RunUntil(() => hats.pages[0].bundle != null, 10, 0.1f);
		Loaded();
		// Saved item 1 of page 0 is CapeBlue, and page 0 got the capes bundle, not capes2.
		Assert.Equal("CapeBlue(Clone)", Worn());
		Assert.Equal("capes", hats.pages[0].bundle.name);
		Directory.Delete(root, true);
	}

	[Fact]
	public void ASavedHatGoesOnAChosenBodyAndTheHatTabTakesOverNextAndPrev()
	{
		PlayerPrefs.SetInt("Hats.item", 2);
		UserInterfaceTouch hatTab = null;
		Scene(delegate {
			// Catalog 0 holds whole characters, prefabs with their own Equipment.
			AssetBundlePage page = Page("bodies", true, "Hero", "Robot");
			foreach (AssetBundleItem item in page.items)
			{
				// Each body is a prefab with its own head slot, and it is used as the item's
				// asset.
				Equipment body = Add<Equipment>(item.name);
				Slot(body);
				Host.Prefab(body.gameObject);
				item.asset = body.gameObject;
			}
			// The Body catalog takes index 0, so Hats keeps index 1.
			player.catalogs = new AssetBundleCatalog[] { Catalog("Body", 0, page), hats };
			hatTab = Touchable("HatTab", 2, 2);
			closet.catalogs = new CatalogInterface[] { closet.catalogs[0], new CatalogInterface() };
			closet.catalogs[1].selectMe = hatTab;
		});
		Loaded();
		// The scene's hero is replaced by a clone of the first body, under the same rig, wearing
		// saved hat 2.
		Assert.True(hero == null);
		Assert.Equal("Hero(Clone)", player.equip.name);
		Assert.Same(rig, player.equip.transform.parent);
		Assert.Equal("HatC(Clone)", Worn());

		Tap(cam, trigger);
		Transform hat = player.equip.nodes[1].equipped.transform;
		// With the closet open, Next steps catalog 0: the body becomes Robot at the stage, and the
		// hat moves to Robot's head slot.
		Tap(cam, next);
		Equipment robot = player.equip;
		Assert.Equal("Robot(Clone)", robot.name);
		Assert.Same(robot.nodes[1].parent, hat.parent);
		Assert.Equal(stage.position, robot.transform.position);
		Assert.Equal("customized 0", events[events.Count - 1]);

		// The hats tab turns next and prev over to catalog 1.
		Tap(cam, hatTab);
		Tap(cam, prev);
		Loaded();
		// Prev from HatC gives HatB, and the body stays Robot.
		Assert.Equal("HatB(Clone)", Worn());
		Assert.Same(robot, player.equip);
		Tap(cam, trigger);
		Assert.Equal(Vector3.zero, robot.transform.localPosition);
		// Closing saves the body choice as item 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Body.item"));
	}

	[Fact]
	public void AnUnboughtHatShowsTheBuyButtonAndKeepsTheClosetOpen()
	{
		VirtualPurchaseItem buy = null;
		Notification badge = null;
		AudioSource fail = null;
		Material locked = new Material(Shader.Find("Locked"));
		Scene(delegate {
			// The product lines give HatA a price of 0; the test reads HatB's as 100 on the buy
			// button.
			Add<VirtualProductManager>("Products").virtualProducts = new TextAsset("hats.HatA,0,Hat A,A,0,-\nhats.HatB,100,Hat B,B,0,-\nhats.HatC,100,Hat C,C,9,-");
			MenuAudio menuAudio = Add<MenuAudio>("MenuAudio");
			// One source stands for tap, activate and fail, so plays counts any of the three.
			menuAudio.tap = menuAudio.activate = menuAudio.fail = fail = menuAudio.gameObject.AddComponent<AudioSource>();
			buy = Touchable("Buy", -2, 2).gameObject.AddComponent<VirtualPurchaseItem>();
			buy.priceLabel = buy.gameObject.AddComponent<TextMesh>();
			buy.displayProduct = buy.gameObject;
			closet.purchase = new VirtualPurchaseItem[] { buy, buy };
			closet.lockMaterial = locked;
			badge = Add<Notification>("Badge");
			badge.transform.parent = new GameObject("Badges").transform;
			badge.myNotification = Add<MeshRenderer>("Dot").gameObject;
			badge.myNotification.transform.parent = badge.transform;
			badge.myChildren = new Notification[0];
			badge.notificationPrefix = Notification.NotificationPrefix.COSTUME;
			closet.catalogs[0].baseNotify = badge;
			GameObject hatC = Add<MeshRenderer>("HatC").gameObject;
			Host.Prefab(hatC);
			// A renderer on the HatC asset lets the lock material be seen on the equipped clone.
			hats.pages[0].items[2].asset = hatC;
		});
		Loaded();
		// A free hat needs no buy button; put on while the closet is shut, its "new" badge is spent.
		Assert.False(buy.gameObject.active);
		// Wearing HatA while the closet is shut stores 1 under COSTUME.hats.HatA.
		Assert.Equal(1, PlayerPrefs.GetInt("COSTUME.hats.HatA"));
		Tap(cam, trigger);
		Tap(cam, next);
		Loaded();
		Renderer newB = closet.myNotifies.notifies["hats.HatB"].myNotification.renderer;
		Assert.True(newB.enabled);
		Assert.True(buy.gameObject.active);
		Assert.Equal("100", buy.priceLabel.text);
		// An unbought hat is not equippable, which is why closing is refused.
		Assert.False(closet.equippable);
		// Closing is refused with the fail sound.
		Tap(cam, trigger);
		Assert.Equal(1, fail.plays);
		Assert.DoesNotContain("customizedOn False", events);
		Tap(cam, next);
		// A hat of a level not reached yet is shown in the lock material, badges hidden.
		Assert.Same(locked, player.equip.nodes[1].equipped.GetComponent<MeshRenderer>().sharedMaterial);
		Assert.False(newB.enabled);
	}

	/// <summary>A badge: a Notification with its dot, over the given children.</summary>
	static Notification Badge(string name, params Notification[] children)
	{
		Notification badge = Add<Notification>(name);
		badge.myNotification = Add<MeshRenderer>(name + "Dot").gameObject;
		badge.myNotification.transform.parent = badge.transform;
		badge.myChildren = children;
		badge.notificationPrefix = Notification.NotificationPrefix.COSTUME;
		return badge;
	}

	[Fact]
	public void ALoadEndWithHatBadgesAndNoBuyButtonLeavesTheBadgesAlone()
	{
		Scene(delegate {
			Add<VirtualProductManager>("Products").virtualProducts = new TextAsset("hats.HatA,0,Hat A,A,0,-");
			closet.catalogs[0].baseNotify = Badge("Badge");
		});
		Loaded();
		// The tracker's part of a load needs a level's player, which this scene leaves out.
		Messenger.RemoveListener("loading:end", StatisticTracker.LevelLoadComplete);
		Messenger.Invoke("loading:end");
		// HatB's badge stays hidden after the load end.
		Assert.False(closet.myNotifies.notifies["hats.HatB"].myNotification.renderer.enabled);
	}

	[Fact]
	public void AParentBadgeShownAgainStillFollowsItsChild()
	{
		Notification child = null, parent = null;
		Host.Build(delegate {
			child = Badge("Child");
			parent = Badge("Parent", child);
		});
		Host.Frame(0.1f);
		// A parent with a child starts out shown.
		Assert.True(parent.myNotification.renderer.enabled);
		// Switching the parent off and on must not stop it from hearing notifyParents.
		parent.gameObject.active = false;
		parent.gameObject.active = true;
		child.TurnOff();
		Messenger.Invoke("notifyParents");
		Assert.False(parent.myNotification.renderer.enabled);
	}

	[Fact]
	public void ADisabledBadgeFillerNoLongerTakesTheClosetsBadges()
	{
		Notification hatsTab = null;
		Scene(delegate {
			closet.catalogs[0].baseNotify = Badge("Badge");
			hatsTab = Badge("HatsTab");
			hatsTab.gameObject.AddComponent<CustomizationPopulateNotify>();
		});
		Loaded();
		// Disabled, and with its children cleared, the filler must not refill them when the
		// closet's badges are announced.
		hatsTab.GetComponent<CustomizationPopulateNotify>().enabled = false;
		hatsTab.myChildren = new Notification[0];
		// As the closet's Start raises it once its badges are made.
		Messenger.Invoke("customizationNotifies");
		Assert.Empty(hatsTab.myChildren);
	}
}
