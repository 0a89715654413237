/*
 * Runs the save migration once per process, keyed by the version stored in PlayerPrefs.
 */
using UnityEngine;

public static class Migrations
{	
	public static bool hasChecked = false;
	public static string migrationVersion = "1.6";

	public static void CheckMigrations()
	{		
		if(StatisticTracker.player == null)
		{
			return;
		}

		// A player with zero balance and zero saved state item gets one deposit before the version
		// check.
		if(VirtualBank.balance.item == 0 && StatisticTracker.player.state.item == 0)
		{			
			VirtualBank.Deposit(1);
		}

		string version = PlayerPrefs.GetString("MigrationVersion");		
		
		Messenger.Invoke("migration:checked");

		// A stored version counts as migrated only when it is non-empty and contained in
		// migrationVersion, for example "1.6".
		if(hasChecked || (version.Length > 0 && migrationVersion.Contains(version)) )
		{		
			hasChecked = true;
			Debug.Log("Migrated Player");
			return;	
		}
		hasChecked = true;

		// A nonzero state item marks an existing player, whose NoAds setting follows the
		// OriginalPurchase flag; a value that fails to parse leaves it false.
		if(StatisticTracker.player.state.item != 0)
		{			
			Debug.Log("OldPlayer");
			
			Messenger.Invoke("migration:update");
			Messenger.Invoke("showRetroRewards");

			bool original;			
			bool.TryParse(PlayerPrefs.GetString("OriginalPurchase"), out original);
						
			if(original)		
			{			
				PlayerPrefs.SetInt("NoAds",1);				
			}
			else
			{										
				PlayerPrefs.SetInt("NoAds",0);				
			}
			
		}
		else
		{
			Debug.Log("NewPlayer");
			Messenger.Invoke("migration:new");
			PlayerPrefs.SetString("OriginalPurchase","FALSE");
			PlayerPrefs.SetInt("NoAds",0);		
		}		
		
		PlayerPrefs.SetString("MigrationVersion",migrationVersion);
	}
}
