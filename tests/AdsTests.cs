using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J18 ads and build configuration.</summary>
public class AdsTests : Game
{
	GameObject shown, hidden, more, android;
	Camera cam;

	/// <summary>A build profile for the build manager's local file.</summary>
	static TextAsset Profile(string ads, string payType)
	{
		return new TextAsset("<BuildInformation><ads>" + ads + "</ads><payType>" + payType + "</payType><store>GOOGLE</store></BuildInformation>");
	}

	/// <summary>
	/// Base, the loader and the build manager with the local profile, then the objects that wait
	/// for the build, in the order their subscriptions run. Nothing has run a frame yet.
	/// </summary>
	void Scene(RuntimePlatform platform, TextAsset profile)
	{
		Host.SetPlatform(platform);
		Host.Build(delegate {
			BuildBase(VerticalGating.GateType.DOJO, false);
			Add<GenericAssetBundleLoader>("AssetBundles").gameName = "rr";
			CustomBuildManager manager = Add<CustomBuildManager>("Build");
			manager.onlineFilename = "build.xml";
			manager.buildState = new CustomBuildState();
			manager.buildState.saveState = profile;
			shown = Add<CustomBuildShow>("Shown").gameObject;
			BuildInformation admob = new BuildInformation();
			admob.payType = BuildInformation.Monetization.AD;
			admob.store = BuildInformation.Platform.GOOGLE;
			shown.GetComponent<CustomBuildShow>().showOnBuild = admob;
			CustomBuildHide hide = Add<CustomBuildHide>("Hidden");
			hide.hideOnAdPlatform = BuildInformation.AdPlatform.ADUNION;
			hide.hideOnMonetization = BuildInformation.Monetization.AD;
			hidden = hide.gameObject;
			Add<AdManagerHelper>("AdHelper");
			Add<AdManager>("Ads").adMobPublisherID = "pub-1";
			more = Make("More", typeof(BoxCollider), typeof(MeshRenderer), typeof(UserInterfaceTouch), typeof(MoreManager));
			more.transform.position = new Vector3(0, 0, 10);
			android = Add<AndroidOnly>("AndroidOnly").gameObject;
			cam = MenuInput(false);
		});
	}

	static void Pause(bool on)
	{
		Messenger<bool, bool>.Invoke("pauseMenu", on, false);
	}

	[Fact]
	public void TheShippedProfileSetsUpAdMobUntilNoAdsIsBought()
	{
		PlayerPrefs.SetInt("Player-level", 6);
		PlayerPrefs.SetInt("Player-gate", 4);
		Scene(RuntimePlatform.Android, Shipped("BuildInformation.xml"));
		// Before the profile arrives, a pause makes no ad call.
		Pause(true);
		Assert.Empty(AdMobPlugin.requests);

		// More apps is hidden until Chartboost's cache answers, a frame after the request.
		Host.Frame(0.1f);
		Assert.Equal(1, ChartBoostAndroid.moreAppsCached);
		Assert.False(more.GetComponent<BoxCollider>().enabled);
		Host.Frame(0.1f);
		Assert.True(more.GetComponent<BoxCollider>().enabled && more.renderer.enabled);
		Tap(cam, more.transform);
		Assert.Equal(1, ChartBoostAndroid.moreAppsShown);
		Assert.True(Logged("CustomBuildManager OFFLINE build.xml"));
		Assert.Equal(BuildInformation.AdPlatform.ADMOB, CustomBuildState.myBuild.ads);
		Assert.Equal(BuildInformation.Monetization.AD, CustomBuildState.myBuild.payType);
		Assert.Equal(BuildInformation.Platform.GOOGLE, CustomBuildState.myBuild.store);
		Assert.True(shown.active);
		Assert.False(hidden.active);
		Assert.False(AdManager.blockAds);
		Assert.True(AdMobPlugin.bannerCreated);
		Assert.Equal("pub-1", AdMobPlugin.publisherId);
		Assert.True(Logged("Admob CreateBannerView ADMOB"));
		Assert.True(android != null);

		// AdMob shows its banner outside play: at a pause, and hides it in play.
		Pause(true);
		Assert.True(AdMobPlugin.bannerVisible);
		Assert.Equal(new[] { "{\"color_bg\":\"FFFFFF\", \"color_bg_top\":\"FFFFFF\"}" }, AdMobPlugin.requests);
		Messenger<bool>.Invoke("game:on", true);
		Assert.False(AdMobPlugin.bannerVisible);
		Messenger<bool>.Invoke("game:on", false);
		Assert.True(AdMobPlugin.bannerVisible);
		Pause(false);
		Assert.False(AdMobPlugin.bannerVisible);

		// The no-ads purchase, out of play, takes the banner down and stops every ad point, with no exit ad.
		Messenger<bool>.Invoke("game:on", false);
		PlayerPrefs.SetInt("NoAds", 1);
		Messenger.Invoke("purchase:noads");
		Assert.False(AdMobPlugin.bannerVisible);
		Messenger<bool>.Invoke("game:on", true);
		Pause(true);
		Pause(false);
		Messenger<bool>.Invoke("game:on", false);
		Assert.Equal(3, AdMobPlugin.requests.Count);
		Assert.False(AdMobPlugin.bannerVisible);
	}

	[Fact]
	public void AdsWaitUntilThePlayerIsPastTheThirdGateOrTheSecondLevel()
	{
		PlayerPrefs.SetInt("Player-level", 2);
		PlayerPrefs.SetInt("Player-gate", 2);
		Scene(RuntimePlatform.Android, Profile("ADMOB", "AD"));
		Host.Frames(2, 0.1f);
		Assert.True(AdManager.blockAds);
		Assert.False(AdMobPlugin.bannerCreated);
		// Blocked at the build: the ad points are dropped, and no exit ad shows.
		Pause(true);
		Messenger<bool>.Invoke("game:on", false);
		Assert.Empty(AdMobPlugin.requests);

		// Each load recomputes the rule.
		int[,] progress = { { 2, 3, 0 }, { 3, 0, 0 }, { 2, 2, 1 } };
		for (int i = 0; i < 3; i++)
		{
			StatisticTracker.player.level.item = progress[i, 0];
			StatisticTracker.player.gate.item = progress[i, 1];
			Messenger<int>.Invoke("loading:begin", 1);
			Assert.Equal(progress[i, 2] == 1, AdManager.blockAds);
		}
	}

	[Fact]
	public void AnAdunionBuildShowsItsBannerInPlayAndLinksMoreGames()
	{
		PlayerPrefs.SetInt("Player-level", 6);
		Scene(RuntimePlatform.WindowsPlayer, Profile("ADUNION", "AD"));
		Host.Frames(2, 0.1f);
		Assert.True(Logged("CustomBuildManager OFFLINE build.xml"));
		Assert.False(shown.active);
		Assert.False(hidden.active);
		Assert.True(android == null);
		Assert.True(AdunionIns.Instance.initialized);
		Assert.False(AdMobPlugin.bannerCreated);

		Messenger<bool>.Invoke("game:on", true);
		Assert.True(AdunionIns.Instance.bannerVisible);
		Messenger<bool>.Invoke("game:on", false);
		Assert.False(AdunionIns.Instance.bannerVisible);
		Pause(true);
		Assert.Equal(new[] { "gamepause" }, AdunionIns.Instance.fullScreenShown);

		// More games stays shown and opens the Adunion list, not Chartboost.
		Assert.Equal(0, ChartBoostAndroid.moreAppsCached);
		Tap(cam, more.transform);
		Assert.True(Logged("Application.OpenURL http://list.mobappbox.com/android?language=en&tag=mobappbox"));
		Assert.Empty(AdMobPlugin.requests);
	}

	[Fact]
	public void AdObjectsGoneWithTheirLevelHearNoMore()
	{
		PlayerPrefs.SetInt("Player-level", 6);
		PlayerPrefs.SetInt("Player-gate", 4);
		Scene(RuntimePlatform.Android, Shipped("BuildInformation.xml"));
		Host.Frames(2, 0.1f);
		UnityEngine.Object.DestroyImmediate(GameObject.FindObjectOfType(typeof(AdManager)) as AdManager);
		UnityEngine.Object.DestroyImmediate(GameObject.FindObjectOfType(typeof(AdManagerHelper)) as AdManagerHelper);
		int requests = AdMobPlugin.requests.Count;

		// An early player's next load would block ads, and a pause would show the banner.
		StatisticTracker.player.level.item = 1;
		StatisticTracker.player.gate.item = 0;
		Messenger<int>.Invoke("loading:begin", 3);
		Pause(true);
		Assert.False(AdManager.blockAds);
		Assert.Equal(requests, AdMobPlugin.requests.Count);
	}
}
