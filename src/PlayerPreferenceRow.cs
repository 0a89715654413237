using UnityEngine;

/// <summary>
/// One row of a PlayerPreferenceTable: an item for each column of the table's schema, keyed by
/// the table name, the row and the column name.
/// </summary>
public class PlayerPreferenceRow
{
	public PlayerPreferenceItem[] items;

	public void CreateRow(PlayerPreferenceTable table, int rowIndex)
	{
		items = new PlayerPreferenceItem[table.schema.Length];
		for (int col = 0; col < items.Length; col++)
		{
			if (table.schema[col] == PlayerPreferenceItem.PlayerPreferenceType.FLOAT)
				items[col] = new PlayerPreferenceFloat();
			else
				items[col] = new PlayerPreferenceInteger();
			items[col].CreateItem(table.name + "-" + rowIndex + "-" + table.columnName[col]);
		}
	}

	public PlayerPreferenceInteger GetInt(int col)
	{
		return items[col] as PlayerPreferenceInteger;
	}

	public PlayerPreferenceFloat GetFloat(int col)
	{
		return items[col] as PlayerPreferenceFloat;
	}

	public void SaveRow()
	{
		foreach (PlayerPreferenceItem item in items)
			item.SaveItem();
	}

	public void LoadRow()
	{
		foreach (PlayerPreferenceItem item in items)
			item.LoadItem();
	}
}
