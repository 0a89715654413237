/*
 * In-memory table of typed player preference columns. CreateTable must run before SetColumnType or
 * AddRow, since it allocates the schema, column names and row list. Each row is created with a
 * reference to this table and its own index, and SaveTable and LoadTable pass over every row in
 * order.
 */
using UnityEngine;
using System.Collections;

public class PlayerPreferenceTable{

	public string name;
	public PlayerPreferenceItem.PlayerPreferenceType[] schema;
	public string[] columnName;
	public ArrayList rows;

	public PlayerPreferenceTable()
	{
	}
	
	public void CreateTable(string newName, int columns)
	{
		name = newName;
		schema = new PlayerPreferenceItem.PlayerPreferenceType[columns];
		columnName = new string[columns];
		rows = new ArrayList();
	}

	public void SetColumnType(int colNum, string colName, PlayerPreferenceItem.PlayerPreferenceType type)
	{
		schema[colNum] = type;
		columnName[colNum] = colName;
	}

	public PlayerPreferenceRow AddRow()
	{
		PlayerPreferenceRow newRow = new PlayerPreferenceRow();
		// The row's index is the row count before the add, so the first row gets 0.
		newRow.CreateRow(this, rows.Count);
		rows.Add(newRow);
		return newRow;
	}

	public PlayerPreferenceInteger GetInt(int rowNum, int colNum)
	{
		return (rows[rowNum] as PlayerPreferenceRow).GetInt(colNum);
	}

	public PlayerPreferenceFloat GetFloat(int rowNum, int colNum)
	{
		return (rows[rowNum] as PlayerPreferenceRow).GetFloat(colNum);
	}

	public void SaveTable()
	{
		for (int i = 0; i < rows.Count; i++)
			(rows[i] as PlayerPreferenceRow).SaveRow();
	}

	public void LoadTable()
	{
		for (int i = 0; i < rows.Count; i++)
			(rows[i] as PlayerPreferenceRow).LoadRow();
	}
}
