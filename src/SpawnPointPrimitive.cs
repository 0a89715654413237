/*
 * Serializable settings for a spawn point level primitive: its icon, timing, spawn type and
 * gate-related flags.
 */
using UnityEngine;

[System.Serializable]
public class SpawnPointPrimitive : LevelPrimitiveAbstract
{
	public string iconFile;
	public float setTimeInterval;
	public bool waitForDeath;
	public string spawnType;
	public bool manualSpawn;
	public bool gateSpawn;
	public bool killOnGateSpawn;
}
