/*
 * Object a spawner places into a space from a pack, checks, kills and rates by difficulty.
 */
using UnityEngine;

public interface Spawnable
{
	bool RequiresForce();
	bool IsAlive ();
	Transform SpawnInSpace (Transform spawnSpace, SpawnPack pack);
	void KillSpawn ();
	int GetDifficulty ();
}
