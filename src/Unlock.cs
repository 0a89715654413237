/*
 * Keeps per-layer progress levels in player preferences: each Unlock loads its saved value on
 * Start and registers with UnlockManager under its layer, where IsUnlock lookups find it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UnlockManager
{
	public static Dictionary<Unlock.UnlockLayer,Unlock> roster = new Dictionary<Unlock.UnlockLayer,Unlock>();
	
	public static void AddUnlock(Unlock newUnlock)
	{
		// A scene loaded again brings a new counter for the layer, which takes the old one's place.
		roster[newUnlock.myLayer] = newUnlock;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException if no Unlock for that layer has started yet.
	/// </summary>
	public static bool IsUnlock(int checkMe, Unlock.UnlockLayer layer)
	{
		return roster[layer].IsUnlock(checkMe);
	}

}

public class Unlock : MonoBehaviour 
{
	public enum UnlockLayer
	{
		RED,
		BLUE,
		GREEN,
		YELLOW
	}
	
	public UnlockLayer myLayer;
	public string unlockName;
	public PlayerPreferenceInteger unlock;
	
	void Start()
	{
		unlock = new PlayerPreferenceInteger();
		unlock.CreateItem(unlockName);
		unlock.LoadItem();
		UnlockManager.AddUnlock(this);
	}
	
	/// <summary>
	/// A stored 3 unlocks checks 0 through 3 but not 4.
	/// </summary>
	public virtual bool IsUnlock(int checkMe)
	{
		return unlock.item>=checkMe;
	}
	
	public virtual void UpdateUnlock(int updateMe)
	{
		// Only raises the stored value: UpdateUnlock(2) after 3 changes nothing and skips saving.
		if(updateMe >= unlock.item)
		{
			unlock.item = updateMe;
			unlock.SaveItem();
		}
	}
}
