/*
 * Base type for the custom item data that GetLevelData saves and restores.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class LevelPrimitiveAbstract : LevelPrimitive
{
}
