// Stand-ins for the ad network plug-ins (AdMob, Adunion, Chartboost). No ads are shown here: each
// records what it was asked (banner created, shown or hidden, interstitials cached or shown for
// an ad point), so that a run can read it back. A cache request raises the matching "did cache"
// event on the host's next frame, as a network answers later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
	public enum AdSize
	{
		Banner,
		SmartBanner
	}

	public static string publisherId;
	public static bool bannerCreated;
	public static bool bannerVisible;
	public static List<string> requests = new List<string>();

	public static void CreateBannerView(string publisherIdIn, AdSize size, bool positionAtTop)
	{
		publisherId = publisherIdIn;
		bannerCreated = true;
	}

	public static void ShowBannerView()
	{
		bannerVisible = true;
	}

	public static void HideBannerView()
	{
		bannerVisible = false;
	}

	public static void RequestBannerAd(bool isTesting, string extras)
	{
		requests.Add(extras);
	}
}

public class AdunionIns
{
	public static AdunionIns Instance = new AdunionIns();
	public bool initialized;
	public bool bannerVisible;
	public List<string> fullScreenShown = new List<string>();

	public void InitAdunionInsCs()
	{
		initialized = true;
	}

	public void ShowBannerAdCs(int position)
	{
		bannerVisible = true;
	}

	public void ShowFullScreenAdCs(string adPoint)
	{
		fullScreenShown.Add(adPoint);
	}

	public void CloseBannerAdCs()
	{
		bannerVisible = false;
	}
}

/// <summary>The Chartboost plug-in's scene object; only its type is used.</summary>
public class ChartBoostManager : MonoBehaviour
{
}

// The failure events are raised only by a real network.
#pragma warning disable 0067
public static class ChartBoostAndroidManager
{
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string> didFailToLoadInterstitialEvent;
	public static event Action didCacheMoreAppsEvent;
	public static event Action didFailToLoadMoreAppsEvent;
#pragma warning restore 0067

	internal static void CachedInterstitial(string location)
	{
		if (didCacheInterstitialEvent != null)
			didCacheInterstitialEvent(location);
	}

	internal static void CachedMoreApps()
	{
		if (didCacheMoreAppsEvent != null)
			didCacheMoreAppsEvent();
	}
}

public static class ChartBoostAndroid
{
	public static string appId;
	public static List<string> cached = new List<string>();
	public static List<string> shown = new List<string>();
	public static int moreAppsCached;
	public static int moreAppsShown;

	public static void init(string appIdIn, string appSignature)
	{
		appId = appIdIn;
	}

	public static void cacheInterstitial(string location)
	{
		cached.Add(location);
		Host.Later(delegate { ChartBoostAndroidManager.CachedInterstitial(location); });
	}

	public static void showInterstitial(string location)
	{
		shown.Add(location);
	}

	public static void cacheMoreApps()
	{
		moreAppsCached++;
		Host.Later(ChartBoostAndroidManager.CachedMoreApps);
	}

	public static void showMoreApps()
	{
		moreAppsShown++;
	}
}
