using UnityEngine;

/// <summary>
/// A saved float; a key that was never saved loads as 0.
/// </summary>
public class PlayerPreferenceFloat : PlayerPreferenceItem
{
	public float item;

	public override void LoadItem()
	{
		item = PlayerPrefs.GetFloat(key);
	}

	public override void SaveItem()
	{
		PlayerPrefs.SetFloat(key, item);
	}

	public override void Clear()
	{
		item = 0;
		SaveItem();
	}
}
