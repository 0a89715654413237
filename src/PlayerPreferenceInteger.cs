using UnityEngine;

/// <summary>
/// A saved int; a key that was never saved loads as 0.
/// </summary>
public class PlayerPreferenceInteger : PlayerPreferenceItem
{
	public int item;

	public override void LoadItem()
	{
		item = PlayerPrefs.GetInt(key);
	}

	public override void SaveItem()
	{
		PlayerPrefs.SetInt(key, item);
	}

	public override void Clear()
	{
		item = 0;
		SaveItem();
	}
}
