/*
 * Serializable level primitive holding a move vector, move time and wait time.
 */
using UnityEngine;

[System.Serializable]
public class GoombaPrimitive : LevelPrimitiveAbstract
{
	public Vector3 moveSpeed;
	public float moveTime;
	public float waitTime;
}
