using UnityEngine;

/// <summary>
/// One saved value, kept in PlayerPrefs under its own key. CreateItem names the key; LoadItem and
/// SaveItem move the value between the item and PlayerPrefs.
/// </summary>
public abstract class PlayerPreferenceItem
{
	public enum PlayerPreferenceType {INTEGER, FLOAT};

	public string key;

	public void CreateItem(string keyIn)
	{
		key = keyIn;
	}

	/// <summary>
	/// One key for each level and gate, for example "GateRecord-stars-1-2" for level 1, gate 2.
	/// </summary>
	public void CreateItem(string keyIn, int level, int gate)
	{
		key = keyIn + "-" + level + "-" + gate;
	}

	public abstract void LoadItem();

	public abstract void SaveItem();

	/// <summary>
	/// Sets the value back to 0 and saves that.
	/// </summary>
	public abstract void Clear();
}
