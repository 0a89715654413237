/*
 * Activates cloud sync through a native function linked into the iOS player; on every other
 * platform Start only logs.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public static class CloudSync
{
	[DllImport("__Internal")]
	private static extern void _activateCloudSync();
	
	public static void Start()
	{
		Debug.Log("_cloudSync");
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_activateCloudSync();
		}
	}
}
