/*
 * Serializable snapshot of one level: its number, name and saved items.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelLoaderPrimitive : LevelPrimitive
{
	public int levelNum;
	public string levelName;
	public LevelItemPrimitive[] levelItems;
}
