/*
 * Static hooks into native platform code. Only DisplayRateMe does anything: on Google-store builds
 * it creates a Java rater object and calls its rate dialog. The other methods have no body.
 */
using UnityEngine;

public static class NativeInterface 
{
	public static void Start()
	{
	}
	
	public static void DisplayRateMe()
	{
		if (CustomBuildState.myBuild.store == BuildInformation.Platform.GOOGLE)
		{
			// The thread is attached before the JNI calls so it has a Java environment even when
			// the caller is not the main thread.
			AndroidJNI.AttachCurrentThread();
			Debug.Log("DisplayRateMe");
			AndroidJavaObject applicationObject = new AndroidJavaObject("com.zalmevia.raccoonrising.AppRater");
 			applicationObject.Call("showRateDialog");
		}
	}
	
	public static void InitializeLoadingStatus()
	{
	}
	
	public static void StartLoading()
	{
	}
	
	public static void StopLoading()
	{
	}
}
