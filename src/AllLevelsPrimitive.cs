/*
 * Serializable snapshot of every level, one LevelLoaderPrimitive per loader, in loader order.
 */
using System;
using UnityEngine;

[Serializable]
public class AllLevelsPrimitive : LevelPrimitive{
	
	public LevelLoaderPrimitive[] levels;

}
