using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J01 boot and level loading.</summary>
public class BootTests : Game
{
	LoadingFader fader;
	LevelSettings boot;
	RomperEvent splash;
	List<string> events = new List<string>();

	void Boot()
	{
		Host.sceneLoader = SharedAndLevelScenes;
		Host.Build(delegate {
			fader = BuildFader();
			boot = BuildLevel("Boot", false);
			splash = Add<RomperEvent>("Splash");
			splash.transform.parent = boot.transform;
			splash.lifeLength = 3;
			splash.playOnAwake = true;
			AutoLoad autoLoad = splash.gameObject.AddComponent<AutoLoad>();
			autoLoad.myEvent = splash;
			autoLoad.autoLoadScene = 1;
			autoLoad.autoLoadSkipThreshold = 2;
		});
		Messenger<int>.AddListener("loading:begin", delegate(int n) { events.Add("begin " + n); });
		Messenger.AddListener("loading:end", delegate { events.Add("end"); });
		Messenger.AddListener("loading:complete", delegate { events.Add("complete"); });
	}

	[Fact]
	public void TapsSkipTheSplashAndALevelReplacesTheLast()
	{
		Boot();
		Host.Frames(2, 0.05f);
		Touch(TouchPhase.Began, 100, 100);
		Touch(TouchPhase.Ended, 100, 100);
		Host.Frame(0.05f);
		Assert.Equal(LoadingFader.LoadState.READY, fader.myState);
		Touch(TouchPhase.Began, 100, 100);
		Assert.Equal(new[] { "begin 1" }, events);
		Assert.Equal(LoadingFader.LoadState.TRANSITION_IN, fader.myState);

		RunUntil(() => events.Contains("complete"), 100, 0.05f);
		Assert.True(boot == null);
		LevelSettings menu = SharedInfo.levelSettings;
		Assert.Equal("Level 1", menu.name);
		Assert.NotNull(SharedInfo.sharedSettings);
		Host.Frame(0.05f);
		Assert.Equal(LoadingFader.LoadState.READY, fader.myState);

		// A second load, from the menu to a level: the menu's root goes, the level's takes its place.
		GameObject held = new GameObject("Held");
		ZeroPositionOnLoad zero = held.AddComponent<ZeroPositionOnLoad>();
		GameObject child = new GameObject("Child");
		child.transform.parent = held.transform;
		child.transform.localPosition = new Vector3(4, 5, 0);
		EndLevelLoad exit = Add<EndLevelLoad>("Exit");
		exit.nextLevel = 3;
		BoxCollider exitCollider = exit.gameObject.AddComponent<BoxCollider>();
		BoxCollider player = new GameObject("Player").AddComponent<BoxCollider>();
		player.tag = "Player";
		Host.Frame(0.05f);
		Host.Enter(exitCollider, player);
		Assert.Equal("begin 3", events[events.Count - 1]);
		// A load asked for during a load is ignored.
		fader.LoadStart(5);
		RunUntil(() => events.FindAll(e => e == "complete").Count == 2, 100, 0.05f);
		Assert.DoesNotContain("begin 5", events);
		Assert.True(menu == null);
		Assert.Equal("Level 3", SharedInfo.levelSettings.name);
		Assert.Equal(Vector3.zero, child.transform.localPosition);
	}
}
