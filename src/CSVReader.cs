/*
 * Parses comma-separated text into typed columns; Brokerable is a component whose on flag is set
 * at Start. ReadCSVText splits the text on newlines, picks each column's type from the first line,
 * and stores every line, the first included, in column arrays sized to the line count.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Brokerable : MonoBehaviour {
	public bool isOn;

	// Use this for initialization
	void Start () {
		isOn = true;
	}
	
	public virtual bool IsOn() {
		return isOn;
	}
}

public class CSVColumn {
	public enum ColumnType {INT, STRING};
	public ColumnType type;
	public int[] intValues;
	public string[] stringValues;

	public void InitColumn(ColumnType typeIn, int length) {
		type = typeIn;
		if (type == ColumnType.INT) {
			intValues = new int[length];
		} else if (type == ColumnType.STRING) {
			stringValues = new string[length];
		}
	}

	public void AddValue(int i, string textIn) {
		if (type == ColumnType.INT) {
			// A cell that fails to parse is logged and stays 0, because TryParse writes 0 on
			// failure.
			if (!int.TryParse(textIn, out intValues[i])) {
				Debug.Log("FORMAT INT FAIL "+textIn);
			}
		} else if (type == ColumnType.STRING) {
			stringValues[i] = textIn;
		}
	}

}

public class CSVTable {
	public CSVColumn[] column;
	public int tableLength;
}

public static class CSVReader {

	public static CSVTable ReadCSVText(string data) {
		string[] lines = data.TrimEnd(new char[] {'\n'}).Split(new char[] {'\n'});

		CSVTable result = new CSVTable();
		result.tableLength = lines.Length;

		// An empty first line, including empty input, returns null instead of a table.
		if (lines[0].Length == 0) {
			return null;
		}

		string[] row = lines[0].Split(new char[] {','});
		result.column = new CSVColumn[row.Length];

		for (int i = 0; i < row.Length; i++) {
			result.column[i] = new CSVColumn();
			// A column is INT when its first-line cell starts with a numeric character, so
			// "12,abc" gives INT then STRING; GetNumericValue returns -1 for other characters.
			if (row[i].Length > 0 && char.GetNumericValue(row[i][0]) > -1) {
				result.column[i].InitColumn(CSVColumn.ColumnType.INT, result.tableLength);
			} else {
				result.column[i].InitColumn(CSVColumn.ColumnType.STRING, result.tableLength);
			}
		}

		for (int i = 0; i < lines.Length; i++) {
			if (lines[i].Length > 0) {
				row = lines[i].Split(new char[] {','});
				// Cells beyond the first line's column count are dropped, and missing cells or
				// empty lines keep their defaults.
				for (int j = 0; j < row.Length && j < result.column.Length; j++) {
					result.column[j].AddValue(i, row[j]);
				}
			}
		}

		return result;
	}
}
