/*
 * Serializable piston level data: two target positions, retract and push speeds, and a pause.
 */
using UnityEngine;

[System.Serializable]
public class PistonPrimitive:LevelPrimitiveAbstract{
	public Vector3 startTarget;
	public Vector3 endTarget;
	public float retractSpeed;
	public float pushSpeed;
	public float pauseTime;
}
