using System;
using UnityEngine;

public class RateMe {
	public static bool CheckRateChances()
	{
		int chancesLeft = 0;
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
		}
		
		PlayerPrefs.SetInt("rateMeChances",chancesLeft);
		
		Debug.Log("rateMeChances = "+chancesLeft);
		return chancesLeft>20;
	}
	
	public static bool CheckInstallDays()
	{
		string getDaysKey = PlayerPrefs.GetString("firstRun");
		DateTime savedDate;
		if(PlayerPrefs.GetString("firstRun").Length==0)
		{
			savedDate = DateTime.Now;
			PlayerPrefs.SetString("firstRun", savedDate.ToString());
			return false;
		}
		else
		{
			savedDate = DateTime.Parse(PlayerPrefs.GetString("firstRun"));
		}
		
		int daysSinceInstall = (DateTime.Now - savedDate).Days;
		Debug.Log("daysSinceInstall = "+daysSinceInstall);
		return daysSinceInstall>10;
	}
}
