/*
 * Drives the menu scene's level select, menu lists, confirm pop-up, in-game back key and pause
 * navigation, world map placement and main menu tint, checking what each tap or message changes.
 * Menu builds the base, the test's scene, the menu input and the loading fader, then subscribes
 * the loads list to "loading:begin" so each test can read which level numbers a load was started
 * for. StatisticTracker is the shared progress store: Progress writes gate stars, player level and
 * state into it, and the gate list, boss and pause navigation read it when a tab is tapped or a
 * message arrives. The lit and dim materials are shared instances, so looks are checked by
 * identity.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Level = StatisticTracker.LevelType;

/// <summary>J04 menus and level select.</summary>
public class MenuTests : Game
{
	Camera cam;
	LoadingFader fader;
	List<int> loads = new List<int>();

	/// <summary>Base, the scene, the menu input set and the fader set; frame 1 starts the tracker.</summary>
	void Menu(bool gameOn, System.Action scene)
	{
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, gameOn);
			scene();
			cam = MenuInput(false);
			fader = BuildFader();
		});
		// Subscribed after the build and before the first frame, so every load begun from then on
		// is recorded.
		Messenger<int>.AddListener("loading:begin", loads.Add);
		Host.Frame(0.05f);
	}

	GameObject tab, boss;
	GameObject[] gates = new GameObject[3];
	StatHelperGateList list;

	/// <summary>
	/// Gate 0 gets three stars and gate 1 one star, while gate 2 stays without stars; the player is
	/// at level 4 with state 1.
	/// </summary>
	static void Progress()
	{
		StatisticTracker.GetGateRecord(1, 0).stars.item = 3;
		StatisticTracker.GetGateRecord(1, 1).stars.item = 1;
		StatisticTracker.player.level.item = 4;
		StatisticTracker.player.state.item = 1;
	}

	void LevelSelect()
	{
		tab = Button("ForestTab", new Vector3(0, 2, 10));
		// levelIdx 1 matches the gate records Progress fills and gives the "Tanuki Forest" title.
		tab.AddComponent<PopulateGateList>().levelIdx = 1;
		GameObject parent = new GameObject("Gates");
		for (int i = 0; i < 3; i++)
		{
			gates[i] = Button("G" + (i + 1), new Vector3(2 * i - 2, 0, 10));
			gates[i].transform.parent = parent.transform;
			gates[i].AddComponent<MeshRenderer>();
			gates[i].AddComponent<TextMesh>();
			gates[i].AddComponent<SetLevelInfo>();
			// Each gate's star label is its first child, read back as GetChild(0).
			Make("Stars", typeof(MeshRenderer), typeof(TextMesh)).transform.parent = gates[i].transform;
		}
		boss = Button("Boss", new Vector3(0, -2, 10));
		list = Add<StatHelperGateList>("GateList");
		list.gateParent = parent;
		list.title = list.gameObject.AddComponent<TextMesh>();
		list.complete = lit;
		list.on = dim;
		// A third distinct material, so Assert.Same can tell an unstarred gate from lit and dim
		// ones.
		list.off = new Material((Shader)null);
		list.bossCollider = boss.collider;
		list.bossRender = boss.AddComponent<MeshRenderer>();
		list.bossInfo = boss.AddComponent<SetLevelInfo>();
		// With the player at level 4 the boss stays shut; at level 6 a boss tap begins loading
		// level 5.
		list.bossLevels = new[] { 3, 5, 10, 12 };
		list.bossGates = new[] { 0, 0, 0, 0 };
		Add<LoadingMenu>("LoadingMenu").autoPopulateWithChildren = parent;
		// The boss button is covered by its own LoadingMenu, apart from the gates gathered from
		// the Gates parent.
		Add<LoadingMenu>("BossLoader").uiItems = new UserInterfaceItem[] { boss.GetComponent<UserInterfaceTouch>() };
	}

	[Fact]
	public void TheForestTabListsItsGatesAndAGateLoadsItsLevel()
	{
		Menu(false, LevelSelect);
		Progress();
		Tap(cam, tab.transform);
		// Expected looks by stars: three stars lit, one star dim, none the off material; only the
		// first two gates take taps.
		Material[] looks = { lit, dim, list.off };
		string[] stars = { "***", "*", "" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Same(looks[i], gates[i].renderer.sharedMaterial);
			Assert.Equal(stars[i], gates[i].transform.GetChild(0).GetComponent<TextMesh>().text);
			Assert.Equal(i < 2, gates[i].collider.enabled);
			SetLevelInfo info = gates[i].GetComponent<SetLevelInfo>();
			// Each gate carries the player's level 4 and its own index as the gate.
			Assert.Equal(new[] { 4, i }, new[] { info.level, info.gate });
			Assert.Equal(4, gates[i].GetComponent<UserInterfaceTouch>().idx);
		}
		Assert.Equal("Tanuki Forest", list.title.text);
		// Boss level 5 is not below the player's level 4.
		Assert.False(boss.collider.enabled);
		Assert.False(list.bossRender.enabled);

		// A gated level type is set first so the tap visibly switches it to REVISIT.
		StatisticTracker.levelType = Level.GATED;
		Tap(cam, gates[1].transform);
		Assert.Equal(Level.REVISIT, StatisticTracker.levelType);
		Assert.Equal(1, StatisticTracker.currentGateIdx);
		Assert.Equal(new[] { 4 }, loads);
		Assert.Equal("Tanuki Forest", fader.loadName.text);
	}

	[Fact]
	public void LockedGatesAndBossTakeNoTapsUntilUnlocked()
	{
		Menu(false, LevelSelect);
		Progress();
		Tap(cam, tab.transform);
		Tap(cam, gates[2].transform);
		Tap(cam, boss.transform);
		// The locked third gate and the locked boss begin no load.
		Assert.Empty(loads);

		// Past the boss level, the boss opens; in debug, a gate without stars opens too.
		StatisticTracker.player.level.item = 6;
		StatisticTracker.debug = true;
		// The tab is tapped again so the list is rebuilt from the raised level and debug flag.
		Tap(cam, tab.transform);
		Assert.True(gates[2].collider.enabled);
		Tap(cam, boss.transform);
		Assert.Equal(new[] { 5 }, loads);
		Assert.Equal(0, StatisticTracker.currentGateIdx);
	}

	Material lit = new Material((Shader)null), dim = new Material((Shader)null);
	MenuList levels, store;
	MenuConfirm confirm;
	GameObject storeTab, swap;
	AudioSource tapSound;

	/// <summary>
	/// Builds a list with two text renderers and three spaces; passiveSpace is moved to x = -10 so
	/// a list pushed aside ends away from the origin.
	/// </summary>
	MenuList List(string name, bool passive)
	{
		MenuList list = Add<MenuList>(name);
		list.menuText = new[] { Add<MeshRenderer>(name + "0"), Add<MeshRenderer>(name + "1") };
		list.activeMaterial = lit;
		list.passiveMaterial = dim;
		list.activeSpace = new GameObject(name + "On").transform;
		list.passiveSpace = new GameObject(name + "Off").transform;
		list.passiveSpace.position = new Vector3(-10, 0, 0);
		list.menuSpace = new GameObject(name + "Space").transform;
		list.passive = passive;
		return list;
	}

	/// <summary>Two menu lists, the store's tab, a switch that retargets it and a yes/no pop-up.</summary>
	void Lists()
	{
		levels = List("Levels", false);
		store = List("Store", true);
		storeTab = Button("StoreTab", new Vector3(-2, 0, 10));
		MenuListActions actions = storeTab.AddComponent<MenuListActions>();
		actions.activate = store;
		// After the store tab activates, the levels list shows text 0 dim and text 1 lit.
		actions.menuItemIdx = 1;
		storeTab.AddComponent<AddStaticStoreMenu>();
		swap = Button("Swap", new Vector3(0, 0, 10));
		MenuListSwitch retarget = swap.AddComponent<MenuListSwitch>();
		retarget.listSwitch = actions;
		// Tapping Swap retargets the store tab so it activates the levels list instead.
		retarget.toMe = levels;
		confirm = Add<MenuConfirm>("Confirm");
		confirm.hide = new GameObject("Hide").transform;
		confirm.show = new GameObject("Show").transform;
		GameObject yes = Button("Yes", new Vector3(2, 0, 10)), no = Button("No", new Vector3(2, -2, 10));
		confirm.confirm = yes.GetComponent<UserInterfaceTouch>();
		confirm.deny = no.GetComponent<UserInterfaceTouch>();
		confirm.confirmAction = confirm.gameObject.AddComponent<MenuActionLoadMenu>();
		yes.AddComponent<PlayMenuAudio>();
		MenuAudio sounds = Add<MenuAudio>("MenuAudio");
		// tap, activate and fail share one AudioSource, so tapSound.plays counts every menu sound.
		tapSound = sounds.tap = sounds.gameObject.AddComponent<AudioSource>();
		sounds.activate = sounds.tap;
		sounds.fail = sounds.tap;
	}

	[Fact]
	public void TabsSwitchTheMenuListsAndThePopUpAnswersNoOrOpensTheStore()
	{
		Menu(false, Lists);
		confirm.Show();
		Tap(cam, confirm.deny.transform);
		// Answering no hides the pop-up, leaves the store passive and starts no load.
		Assert.False(confirm.showMe);
		Assert.True(store.passive);
		Assert.Empty(loads);

		// The menu sounds stay silent for the first second.
		Assert.Equal(0, tapSound.plays);
		// Twenty frames of 0.05 s pass the one second the sounds wait.
		Host.Frames(20, 0.05f);
		confirm.Show();
		Tap(cam, confirm.confirm.transform);
		// The yes tap yields two plays on the shared source.
		Assert.Equal(2, tapSound.plays);
		Assert.False(confirm.showMe);
		Assert.False(store.passive);
		Assert.Equal(new[] { dim, lit }, new[] { levels.menuText[0].sharedMaterial, levels.menuText[1].sharedMaterial });
		Assert.Same(levels, MenuListActions.push);
		// Ten frames of 0.05 s let the list spaces settle, then store sits in its active space and
		// levels in its passive one.
		Host.Frames(10, 0.05f);
		Assert.Equal(store.activeSpace.position, store.menuSpace.position);
		Assert.Equal(levels.passiveSpace.position, levels.menuSpace.position);

		// Swap points the store's tab at the levels list; a tab also closes a pop-up at rest.
		confirm.Show();
		// Twelve frames let the shown pop-up come to rest before the tabs are tapped.
		Host.Frames(12, 0.05f);
		Tap(cam, swap.transform);
		Tap(cam, storeTab.transform);
		Assert.False(levels.passive);
		Assert.True(store.passive);
		Assert.False(confirm.showMe);
	}

	[Fact]
	public void InAGameTheBackKeyAndThePopUpsYesLoadTheMenuAndPauseShowsTheGateButtons()
	{
		UserInterfaceTouch[] b = new UserInterfaceTouch[4];
		Menu(true, delegate {
			Lists();
			for (int i = 0; i < 4; i++)
				b[i] = Add<UserInterfaceTouch>("Nav" + i);
			GateNavigation nav = Add<GateNavigation>("Navigation");
			nav.nextGate = b[0];
			nav.prevGate = b[1];
			nav.skipGate = b[2];
			nav.resetGate = b[3];
		});
		Add<AndroidLoadMenu>("Back");
		// Off Android the Escape key begins no load; after SetPlatform(Android) it begins a load
		// of level 1.
		Host.Key(KeyCode.Escape);
		Host.Frame(0.05f);
		Assert.Empty(loads);
		Host.SetPlatform(RuntimePlatform.Android);
		Host.Key(KeyCode.Escape);
		Host.Frame(0.05f);
		Assert.Equal(new[] { 1 }, loads);

		// The fader is reset before the pop-up's yes, which then begins a second load of level 1.
		fader.Reset();
		confirm.Show();
		Tap(cam, confirm.confirm.transform);
		Assert.Equal(new[] { 1, 1 }, loads);

		// Next and previous, or skip, as the pause menu opens (paused, blockSelect).
		System.Func<Level, bool, bool[]> pause = delegate(Level type, bool on) {
			StatisticTracker.levelType = type;
			Messenger<bool, bool>.Invoke("pauseMenu", on, type == Level.TIMETRAIL);
			return new[] { b[0].gameObject.active, b[1].gameObject.active, b[2].gameObject.active };
		};
		Assert.Equal(new[] { true, true, false }, pause(Level.REVISIT, true));
		Assert.Equal(new[] { false, false, false }, pause(Level.REVISIT, false));
		Assert.Equal(new[] { false, false, true }, pause(Level.GATED, true));
		// State 2 turns a gated level's pause buttons from skip to next and previous.
		StatisticTracker.player.state.item = 2;
		Assert.Equal(new[] { true, true, false }, pause(Level.GATED, true));
		// An unstarted time trial sends a reset instead, ignored while no time has passed.
		Assert.Equal(new[] { true, true, false }, pause(Level.TIMETRAIL, true));
		Assert.True(Logged("GateNavigation - Activated"));
	}

	[Fact]
	public void EnteringTheWorldMapPlacesItByProgressAndResetsTheRedMarks()
	{
		MarkSet map = null;
		Transform[] spots = new Transform[4];
		for (int i = 0; i < 4; i++)
			spots[i] = new GameObject("Spot" + i).transform;
		spots[1].position = new Vector3(5, 3, 0);
		Menu(false, delegate {
			map = Add<MarkSet>("MapCam");
			map.myFlight = map.gameObject.AddComponent<FlightLerp>();
			map.mark = new[] { new GameObject("M0").transform, new GameObject("M1").transform };
		});
		Progress();
		// The map is sent to mark 1 on the RED layer before the world view exists, and entering
		// the view brings it back to mark 0.
		Messenger<int, MarkSet.MarkLayer>.Invoke("markSwitch", 1, MarkSet.MarkLayer.RED);
		StatHelperWorldView view = null;
		Host.Build(delegate {
			view = Add<StatHelperWorldView>("WorldView");
			// Three camera spots against four continue spots; only spot 1 is moved, to (5, 3, 0).
			view.cameraSpots = new[] { spots[0], spots[1], spots[2] };
			view.continueSpots = spots;
			view.continueCase = new GameObject("Continue").transform;
			view.moveMe = view.gameObject.AddComponent<MarkMove>();
			// The view's MarkMove moves the map's mark 0, which the flight then targets.
			view.moveMe.mark = map.mark[0];
		});
		Host.Frame(0.05f);
		// Level 4 reached: camera spot 1 and continue spot 1; the map flies to mark 0, now there.
		Assert.Equal(spots[1].position, map.mark[0].position);
		Assert.Equal(spots[1].position, view.continueCase.position);
		Assert.Equal(spots[1].position, map.myFlight.idealPosition);
	}

	[Fact]
	public void TheMainMenuUnlocksItsTintThenSlidesInAndChecksTheMigration()
	{
		MenuTint tint = null;
		Menu(false, delegate {
			Add<TintGroupManager>("Tints");
			tint = Add<MenuTint>("MenuTint");
			tint.move = new GameObject("Title").transform;
			tint.start = new GameObject("Start").transform;
			tint.stop = new GameObject("Stop").transform;
			tint.stop.position = new Vector3(0, 5, 0);
			tint.myWait = tint.gameObject.AddComponent<AssetBundleWait>();
			tint.highlightText = lit;
			tint.highlightTextColor = new[] { Color.white, new Color(1, 0, 0, 1) };
			tint.emitters = new ParticleEmitter[0];
			tint.goRed = true;
		});
		// Thirty frames of 0.03 s, about 0.9 s, keep the menu lock on; three more, about 0.99 s,
		// release it and set lit to the second highlight colour.
		Host.Frames(30, 0.03f);
		Assert.True(SharedInfo.tintManager.menuLock);
		Host.Frames(3, 0.03f);
		Assert.False(SharedInfo.tintManager.menuLock);
		Assert.Equal(tint.highlightTextColor[1], lit.color);
		// A new player's slide takes twice movingTime; the migration check waits for its end.
		Host.Frames(100, 0.03f);
		Assert.NotEqual(tint.stop.position, tint.move.position);
		Assert.Equal("", PlayerPrefs.GetString("MigrationVersion"));
		// Forty more frames, about 5.2 s in all, finish the slide, after which the new-player log
		// and migration version appear.
		Host.Frames(40, 0.03f);
		Assert.Equal(tint.stop.position, tint.move.position);
		Assert.True(Logged("NewPlayer"));
		Assert.Equal("1.6", PlayerPrefs.GetString("MigrationVersion"));
	}
}
