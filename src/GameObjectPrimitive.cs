/*
 * Serializable record of a scene object's name, world position and local scale.
 */
using System;
using UnityEngine;

[Serializable]
public class GameObjectPrimitive : LevelPrimitiveAbstract
{
	public string name;
	public Vector3 position;
	public Vector3 scale;
}
