/*
 * Drives a "more apps" UI item. Start waits for custombuild if the build data is not set yet. For
 * non-ADUNION builds it caches the platform's more-apps page and keeps the item hidden and
 * unclickable until the cache succeeds. ADUNION builds open a web page when the item is activated.
 */
using UnityEngine;

public class MoreManager : UserInterfaceUtility
{
	
	void Start ()
	{
		if (CustomBuildState.myBuild == null)
		{
			Messenger.AddListener("custombuild", CustomStart);
		}
		else
		{
			CustomStart();
		}
	}
	
	void CustomStart()
	{
		if (CustomBuildState.myBuild.ads != BuildInformation.AdPlatform.ADUNION)
		{
			ChartBoostAndroid.cacheMoreApps();
			
			ChartBoostAndroidManager.didCacheMoreAppsEvent += MoreReady;
			ChartBoostAndroidManager.didFailToLoadMoreAppsEvent += MoreFailed;
			
			// The item stays hidden and unclickable until MoreReady runs; if the cache fails, it
			// stays hidden.
			uiItem.collider.enabled = false;
			uiItem.renderer.enabled = false;
		}
	}
	
	void OnDestroy()
	{
		Messenger.RemoveListener("custombuild", CustomStart);
		
		// The cache handlers were added only for non-ADUNION builds, so removal uses the same
		// test.
		if (CustomBuildState.myBuild != null && CustomBuildState.myBuild.ads != BuildInformation.AdPlatform.ADUNION)
		{
			ChartBoostAndroidManager.didCacheMoreAppsEvent -= MoreReady;
			ChartBoostAndroidManager.didFailToLoadMoreAppsEvent -= MoreFailed;
		}

	}
	
	void MoreReady()
	{
		uiItem.collider.enabled = true;
		uiItem.renderer.enabled = true;
	}
	
	void MoreFailed()
	{
		Debug.Log("*** MORE FAILED");
	}
	
	public override void Activated (int idx)
	{
		if (CustomBuildState.myBuild.ads == BuildInformation.AdPlatform.ADUNION)
		{
			Application.OpenURL("http://list.mobappbox.com/android?language=en&tag=mobappbox");
		}
		else
		{
			
			ChartBoostAndroid.showMoreApps();
			
		}
	}
}
