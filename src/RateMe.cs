/*
 * Decides when to ask the player for a rating, using two PlayerPrefs values: a count of calls and
 * a saved first-run date.
 */
using System;
using System.Globalization;
using UnityEngine;

public class RateMe {
	public static bool CheckRateChances()
	{
		int chancesLeft = 0;
		bool shown = false;
		// A stored 0, including the unset default, counts as 20, so the first call goes to 21 and
		// shows the prompt; after that it shows on every 20th call, or sooner once more than ten
		// days pass.
		if(PlayerPrefs.GetInt("rateMeChances")!=0)
		{
			chancesLeft = PlayerPrefs.GetInt("rateMeChances");
		}else{
			chancesLeft = 20;
		}
		chancesLeft+=1;
		if(chancesLeft > 20 || CheckInstallDays())
		{
			NativeInterface.DisplayRateMe();
			chancesLeft=1;
			shown = true;
			// Cleared, so the next visit saves a new date to count the ten days from; else every visit would ask.
			PlayerPrefs.SetString("firstRun", "");
		}
		
		PlayerPrefs.SetInt("rateMeChances",chancesLeft);
		
		Debug.Log("rateMeChances = "+chancesLeft);
		return shown;
	}
	
	public static bool CheckInstallDays()
	{
		DateTime savedDate;
		// With no saved date, the current time is stored in invariant-culture form and false is
		// returned, so counting starts now.
		if(PlayerPrefs.GetString("firstRun").Length==0)
		{
			savedDate = DateTime.Now;
			PlayerPrefs.SetString("firstRun", savedDate.ToString(CultureInfo.InvariantCulture));
			return false;
		}
		else
		{
			savedDate = DateTime.Parse(PlayerPrefs.GetString("firstRun"), CultureInfo.InvariantCulture);
		}
		
		// .Days counts whole days, so the prompt needs 11 full days since the saved date.
		int daysSinceInstall = (DateTime.Now - savedDate).Days;
		Debug.Log("daysSinceInstall = "+daysSinceInstall);
		return daysSinceInstall>10;
	}
}
