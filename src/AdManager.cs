/*
 * Shows, hides and requests ads from several ad platforms in response to game events sent through
 * Messenger. Awake reads the stored NoAds flag and subscribes the game-event handlers only when no
 * purchase is recorded. Every instance listens for custombuild, where CustomStart checks the
 * static blockAds and the build's monetization type, starts the chosen platform and sets initAds.
 * The handlers then route to ShowBanner, ShowFullScreen and HideAds, each of which branches on
 * CustomBuildState.myBuild.ads to call the matching platform. For CHARTBOOST, full-screen requests
 * only cache an interstitial, and AdReady shows it when the cache event fires.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public AdMobPlugin myPlugin;
	
	public string adMobPublisherID;
	
	public string chartBoostAppID;
	public string chartBoostAppSignature;
	
	public string chartBoostAppIDAndroid;
	public string chartBoostAppSignatureAndroid;
	
	ChartBoostManager myChartBoost;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Awake()
	{
		// A missing NoAds key reads as 0, so ads stay on until 1 is stored.
		purchaseNoAds = PlayerPrefs.GetInt("NoAds") == 1;
		if (!purchaseNoAds)
		{
			Messenger.AddListener("quit", Quit);

			Messenger<bool>.AddListener("game:on", GameOn);
			Messenger.AddListener("loading:end", LoadScene);
			Messenger<int>.AddListener("loading:begin", UnLoadScene);
			Messenger<bool, bool>.AddListener("pauseMenu", PauseEvent);
			
			Messenger.AddListener("purchase:noads", Disable);
		}
		
		// This subscription is made whether or not ads were purchased; CustomStart decides from
		// the build data and blockAds.
		Messenger.AddListener("custombuild", CustomStart);
	}

	private void CustomStart()
	{
		// Leaving here keeps initAds false, so Quit, LoadScene and PauseEvent return early and
		// Disable skips the banner hide.
		if (blockAds || CustomBuildState.myBuild.payType != BuildInformation.Monetization.AD)
		{
			Disable();
			return;
		}

		// Quit, LoadScene, PauseEvent and Disable's hide step all require this flag.
		initAds = true;
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB)
		{
			Debug.Log("Admob CreateBannerView " + CustomBuildState.myBuild.ads);

			AdMobPlugin.CreateBannerView(adMobPublisherID, AdMobPlugin.AdSize.SmartBanner, true);
		}
	
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
		{
			Debug.Log("AdunionIns.Instance.InitAdunionInsCs();");
			AdunionIns.Instance.InitAdunionInsCs();
		}
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			Debug.Log("ChartBoost Android");
			ChartBoostAndroid.init(chartBoostAppIDAndroid, chartBoostAppSignatureAndroid);
			
			// ShowBanner and ShowFullScreen only cache interstitials; these handlers show a cached
			// one in AdReady or log a failed load in AdFailed.
			ChartBoostAndroidManager.didCacheInterstitialEvent += AdReady;
			ChartBoostAndroidManager.didFailToLoadInterstitialEvent += AdFailed;
		}
	}
	
	void OnDestroy()
	{
		Disable();
	}
	
	/// <summary>
	/// Runs as the purchase:noads handler and from OnDestroy. It re-reads NoAds, so a purchase
	/// stored after Awake is seen here.
	/// </summary>
	public void Disable()
	{
		purchaseNoAds = PlayerPrefs.GetInt("NoAds") == 1;
		
		Messenger.RemoveListener("quit", Quit);

		Messenger<bool>.RemoveListener("game:on", GameOn);
		Messenger.RemoveListener("loading:end", LoadScene);
		Messenger<int>.RemoveListener("loading:begin", UnLoadScene);
		Messenger<bool, bool>.RemoveListener("pauseMenu", PauseEvent);
		
		Messenger.RemoveListener("purchase:noads", Disable);
		
		// The no-ads purchase takes down a banner that is up.
		if (purchaseNoAds && initAds)
		{
			HideAds();
		}
		
		// While ads are still allowed on an ad-monetized build, teardown requests a gameexit
		// full-screen ad.
		if (!purchaseNoAds && !blockAds)
		{
			if (CustomBuildState.IsPayType(BuildInformation.Monetization.AD))
			{
				ShowFullScreen("gameexit");
			}
		}
	}
	
	void UnLoadScene(int level)
	{
		if (blockAds)
		{
			return;
		}
	}
	
	void Quit()
	{
		// blockAds suppresses the exit ad only for platforms other than ADUNION.
		if (!initAds || (blockAds && CustomBuildState.myBuild.ads != BuildInformation.AdPlatform.ADUNION))
		{
			return;
		}
		
		ShowFullScreen("gameexit");
	}
	
	/// <summary>
	/// The two banner platforms are opposites: ADUNION shows its banner during play and hides it
	/// otherwise, while ADMOB hides during play and shows otherwise.
	/// </summary>
	void GameOn(bool start)
	{
		if (start)
		{
			if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
			{
				ShowBanner();
			}
			
			if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB)
			{
				HideAds();
			}
			
		}
		else
		{
			if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
			{
				HideAds();
			}
			
			if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB)
			{
				ShowBanner();
			}
		}
	}
	
	void LoadScene()
	{
		if (!initAds  || (blockAds && CustomBuildState.myBuild.ads != BuildInformation.AdPlatform.ADUNION))
		{
			return;
		}
		
		// When a load finishes outside play, the first load on this instance requests gamestart
		// and later loads request gamepause. gameStart is never cleared.
		if (!SharedInfo.levelSettings.gameOn)
		{
			if (!gameStart)
			{
				gameStart = true;
				
				ShowFullScreen("gamestart");
			}
			else
			{

				ShowFullScreen("gamepause");
			}
		}
		else
		{
			HideAds();
		}
	}

	void PauseEvent(bool newPause, bool blockSelect)
	{
		if (!initAds || (blockAds && CustomBuildState.myBuild.ads != BuildInformation.AdPlatform.ADUNION))
		{
			return;
		}
		
		if (newPause)
		{
			ShowFullScreen("gamepause");
		}
		else
		{
			HideAds();
		}
	}
	
	public static bool blockAds;
	
	bool purchaseNoAds;

	bool gameStart;
	private bool initAds = false;
	
	public bool testing;
	
	/// <summary>
	/// CHARTBOOST builds also show the AdMob banner and cache a gamepause interstitial, which
	/// AdReady then shows.
	/// </summary>
	public void ShowBanner()
	{
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB
		    || CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			AdMobPlugin.ShowBannerView();
			AdMobPlugin.RequestBannerAd(testing, extras);
		}
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
		{
			Debug.Log("AdunionIns.Instance.ShowBannerAdCs();");
			AdunionIns.Instance.ShowBannerAdCs(7);
		}
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			ChartBoostAndroid.cacheInterstitial("gamepause");
		}
	}
	
	private string extras = "{\"color_bg\":\"FFFFFF\", \"color_bg_top\":\"FFFFFF\"}";
	
	/// <summary>
	/// ADMOB has no separate full-screen call here; it re-shows and re-requests the banner, and
	/// adPoint is ignored for that platform.
	/// </summary>
	public void ShowFullScreen(string adPoint)
	{
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB)
		{
			AdMobPlugin.ShowBannerView();
			AdMobPlugin.RequestBannerAd(testing, extras);
		}
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
		{
			Debug.Log("AdunionIns.Instance.ShowFullScreenAdCs();");
			AdunionIns.Instance.ShowFullScreenAdCs(adPoint);
		}
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			ChartBoostAndroid.cacheInterstitial(adPoint);
		}

	}
	
	void AdFailed(string adPoint)
	{
		Debug.Log("*** AD FAILED " + adPoint);
	}
	
	void AdReady(string adPoint)
	{
		Debug.Log("AdReady");
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			ChartBoostAndroid.showInterstitial(adPoint);
		}
	}
	
	public void HideAds()
	{
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADMOB
		    || CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.CHARTBOOST)
		{
			AdMobPlugin.HideBannerView();
		}
		
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
		{
			Debug.Log("AdunionIns.Instance.CloseBannerAdCs();");
			AdunionIns.Instance.CloseBannerAdCs();
		}
	}
}
