/*
 * Spawns pooled objects at this transform. The objects are drawn from a list of components whose
 * type is named in data. Awake fills that list by scanning the scene, and ManualStart can replace
 * it. Three paths pick the first dead entry and place it through Respawn: timer-driven automatic
 * spawning in CentralUpdate, GateSpawn, and ManualSpawn or ForceSpawn called from outside. All of
 * them share lastSpawned, and when waitForDeath is set, shouldSpawn uses it to block ManualSpawn,
 * ForceSpawn and the timer path until that object dies.
 */
using UnityEngine;

public class SpawnPointInterval : LevelDataBehavior {

	public SpawnPointPrimitive data;

	/// <summary>
	/// The object placed most recently; shouldSpawn and GateSpawn read it, and Respawn acts on it.
	/// </summary>
	Spawnable lastSpawned;
	public int lastSpawnedID;
	public CUMonoBehaviour[ ] spawnables;

	Timer timeInterval;			// The staggering time.

	Transform myTransform;
	
	OffSwitch offswitch;

	public SpawnPack pack;

	public override void CopyData(LevelPrimitive dataIn) { data = dataIn as SpawnPointPrimitive; }
	public override LevelPrimitive GetPrimitive() { return data; }

	/// <summary>
	/// data must already be set when Awake runs, because the scan reads data.spawnType. The first
	/// pass sizes the array, but the second pass leaves out FallingBreakable objects with
	/// spawnBlock set, so trailing slots can stay null; the spawn loops skip them through their
	/// null checks.
	/// </summary>
	void Awake() {
		myTransform = transform;
		offswitch = GetComponent("OffSwitch") as OffSwitch;

		timeInterval.Countdown(0.1f);		// Start initial delay.

		GameObject[] list = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		

		int spawnertTotal = 0;

		for (int i = 0; i < list.Length; i++) {
			if (list[i].GetComponent(data.spawnType) != null) {
				spawnertTotal++;
			}
		}

		spawnables = new CUMonoBehaviour[ spawnertTotal ];

		int j = 0;
		for (int i = 0; i < list.Length; i++) {
			Component temp = list[i].GetComponent(data.spawnType);
			FallingBreakable fb = temp as FallingBreakable;
			if (temp != null) {
				if (fb == null || fb.spawnBlock == false) {
					spawnables[j] = temp as CUMonoBehaviour;
					j++;
				}
			}
		}
	}

	public void ManualStart(CUMonoBehaviour[ ] spawnablesIn) {
		spawnables = spawnablesIn;
	}

	public void SetPatrols(Transform[ ] patrolsIn) {
		pack.patrols = patrolsIn;
	}

	/// <summary>
	/// Ignores waitForDeath and the timer. Returns false without spawning while the camera is still
	/// waiting, or when every entry is null, alive or needs force.
	/// </summary>
	public bool GateSpawn() {
		if (SharedInfo.cameraScrolling.WaitForCamera()) { return false; }
		if (data.killOnGateSpawn && lastSpawned != null && lastSpawned.IsAlive()) { lastSpawned.KillSpawn(); }
		for (int i = 0; i < spawnables.Length; i++) {
			Spawnable temp = spawnables[i] as Spawnable;

			if (temp != null && !temp.IsAlive() && !temp.RequiresForce()) {
				timeInterval.Countdown(data.setTimeInterval);
				lastSpawned = temp;
				lastSpawnedID = i;
				
				Respawn();

				return true;
			}
		}
		return false;
	}

	public Transform ManualSpawn() {
		if (!shouldSpawn()) { 
			Debug.Log("shouldn't Spawn " + name);
			
			return null; 
		}

		for (int i = 0; i < spawnables.Length; i++) {
			Spawnable temp = spawnables[i] as Spawnable;

			if (temp != null && !temp.IsAlive() && !temp.RequiresForce()) {
				timeInterval.Countdown(data.setTimeInterval);
				lastSpawned = temp;
				lastSpawnedID = i;

				Transform toReturn = Respawn();
				if (toReturn != null && SharedInfo.cameraFocus.OnScreen(toReturn.position)) {
					SharedInfo.effectsMarket.SpawnAtPosition(toReturn.position, Effect.EffectType.SMOKE);
				}

				return toReturn;
			}
		}

		return null;
	}

	/// <summary>
	/// Unlike ManualSpawn, also takes entries that require force; null slots are skipped.
	/// </summary>
	public Transform ForceSpawn() {
		if (!shouldSpawn()) {return null;}

		for (int i = 0;i < spawnables.Length;i++) {
			Spawnable temp = spawnables[i] as Spawnable;

			if (temp != null && temp.IsAlive() == false) {
				timeInterval.Countdown(data.setTimeInterval);
				lastSpawned = temp;
				lastSpawnedID = i;

				Transform toReturn = Respawn();
				if (toReturn != null && SharedInfo.cameraFocus.OnScreen(toReturn.position)) {
					SharedInfo.effectsMarket.SpawnAtPosition(toReturn.position, Effect.EffectType.SMOKE);
				}
				return toReturn;
			}
		}
		return null;
	}

	/// <summary>
	/// With waitForDeath set, refuses while lastSpawned is alive and forgets it once it has died;
	/// otherwise it allows the spawn.
	/// </summary>
	bool shouldSpawn() {
		if (data.waitForDeath && lastSpawned != null) {
			if (lastSpawned.IsAlive()) { return false; }
			lastSpawned = null;
		}
		return true;
	}

	/// <summary>
	/// Callers must assign lastSpawned first, since this acts on it directly.
	/// </summary>
	Transform Respawn() {
		return lastSpawned.SpawnInSpace(myTransform, pack);
	}
	
	public override void WakeUp() {
		isAwake = data.manualSpawn == false && data.gateSpawn == false && (offswitch == null || offswitch.OFF == false);
	}

	/// <summary>
	/// Only automatic spawners keep running; manual, gated or switched-off ones set themselves
	/// asleep here. When the timer is idle or finishes this tick, a spawn is tried only if this
	/// spot is just above the screen; otherwise timeInterval.Reset is called instead.
	/// </summary>
	public override void CentralUpdate(float dt) {
		if (data.manualSpawn || data.gateSpawn || (offswitch != null && offswitch.OFF)) {
			isAwake = false;
			return;
		}
		if (!timeInterval.isRunning || timeInterval.RunEnd(dt)) {
			if (shouldSpawn()) {
				if (SharedInfo.cameraFocus.JustAboveScreen(myTransform.position)) {
				     ManualSpawn();
				} else { timeInterval.Reset(); }
			}
		}
	}

	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, data.iconFile);
	}

}
