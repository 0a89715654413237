/*
 * Exercises boot and level loading through the fader. Boot builds a boot level whose splash event
 * auto-loads scene 1, plus a listener-off component, a second AudioListener and a tips panel. It
 * also records the loading:begin, end and complete broadcasts, in order, into events. The first
 * test taps past the splash and follows the fader through the load of scene 1. It then loads scene
 * 4 through an exit trigger and checks that a load requested mid-load is dropped. The second test
 * checks ZeroPositionOnLoad after its object has been turned off and on.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>J01 boot and level loading.</summary>
public class BootTests : Game
{
	LoadingFader fader;
	LevelSettings boot;
	RomperEvent splash;
	LoadingTipsRR tips;
	AudioListener other;
	List<string> events = new List<string>();

	void Boot()
	{
		// The host's scene loader is set before the build, so the fader's loads resolve to scenes
		// and SharedInfo later names Level 1 and Level 4.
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
			boot.gameObject.AddComponent<AudioListenerOff>();
			other = Add<AudioListener>("OtherListener");
			tips = Add<LoadingTipsRR>("Tips");
			tips.shortTips = new[] { new GameObject("Short0") };
			tips.longTips = new[] { new GameObject("Long0") };
			tips.hide = new GameObject("TipsHidden").transform;
			tips.hide.position = new Vector3(0, -10, 0);
			tips.show = new GameObject("TipsShown").transform;
		});
		// These listeners are added after the build, so events holds only what the loads
		// broadcast.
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
		// The first tap, both began and ended, only leaves the fader READY. The next touch's Began
		// starts the load of scene 1 immediately.
		Assert.Equal(LoadingFader.LoadState.READY, fader.myState);
		Touch(TouchPhase.Began, 100, 100);
		Assert.Equal(new[] { "begin 1" }, events);
		Assert.Equal(LoadingFader.LoadState.TRANSITION_IN, fader.myState);
		// Scene 1 is no gated level: a blank tip slides in with the transition.
		Assert.False(tips.shortTips[0].active || tips.longTips[0].active);
		Host.Frames(10, 0.05f);
		Assert.True(tips.transform.position.y > -10 && tips.transform.position.y < 0);

		// The boot level's listener-off went with it, so the listener outside stays on.
		RunUntil(() => fader.myState == LoadingFader.LoadState.LOAD_DESTROY, 40, 0.05f);
		Assert.True(other.enabled);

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
		exit.nextLevel = 4;
		BoxCollider exitCollider = exit.gameObject.AddComponent<BoxCollider>();
		BoxCollider player = new GameObject("Player").AddComponent<BoxCollider>();
		player.tag = "Player";
		// One frame runs so the new objects have had a frame before the player's contact with the
		// exit.
		Host.Frame(0.05f);
		Host.Enter(exitCollider, player);
		Assert.Equal("begin 4", events[events.Count - 1]);
		// A gated level's scene gets a random short tip.
		Assert.True(tips.shortTips[0].active);
		// A load asked for during a load is ignored.
		fader.LoadStart(5);
		RunUntil(() => events.FindAll(e => e == "complete").Count == 2, 100, 0.05f);
		Assert.DoesNotContain("begin 5", events);
		// Unity's overloaded equality makes a destroyed object compare equal to null, which is how
		// these asserts detect the replaced level.
		Assert.True(menu == null);
		Assert.Equal("Level 4", SharedInfo.levelSettings.name);
		Assert.Equal(Vector3.zero, child.transform.localPosition);
	}

	[Fact]
	public void AHolderEnabledAgainStillZeroesItsChildrenAtALoadsEnd()
	{
		GameObject held = null;
		Transform child = null;
		Host.Build(delegate {
			held = Make("Held", typeof(ZeroPositionOnLoad));
			child = new GameObject("Child").transform;
			child.parent = held.transform;
		});
		Host.Frame(0.05f);
		// Disabling and re-enabling the holder checks that it still reacts to the loading:end
		// broadcast afterwards.
		held.active = false;
		held.active = true;
		child.localPosition = new Vector3(4, 5, 0);
		Messenger.Invoke("loading:end");
		Assert.Equal(Vector3.zero, child.localPosition);
	}
}
