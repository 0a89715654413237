using System;
using UnityEngine;

/// <summary>
/// Base of the serializable level-data snapshots; callers downcast with `as`.
/// </summary>
[Serializable]
public class LevelPrimitive
{
}
