using UnityEngine;

/// <summary>
/// Pools every Debris and DebrisBurst in the scene and hands out one that is not awake.
/// </summary>
public class DebrisMarket : MonoBehaviour {
	
	public Debris[] allDebris;
	public DebrisBurst[] allBurst;
	private int cursor;
	
	void Start () {
		allDebris = FindObjectsOfType(typeof(Debris)) as Debris[];
		allBurst = FindObjectsOfType(typeof(DebrisBurst)) as DebrisBurst[];
		SharedInfo.debrisMarket = this;
	}
	
	//packages debris
	public Transform CreateDebris(Vector3 position, Vector3 velocity, Vector3 rotation, Transform meshIn, bool colliderOn){
		int nextDebris = GetNextDerbis();
		if(nextDebris != -1)
			return allDebris[nextDebris].CreateDebris(position, velocity, rotation, meshIn, colliderOn);
		return null;
	}
	
	//packages debris  with compound mesh type
	public Transform CreateDebris(Vector3 position, Vector3 velocity, Vector3 rotation, CompoundMesh compoundIn, Transform meshIn, bool colliderOn){
		int nextDebris = GetNextDerbis();
		if(nextDebris != -1)
			return allDebris[nextDebris].CreateDebris(position, velocity, rotation, compoundIn, meshIn, colliderOn);
		return null;
	}
	
	//pulls out debris that is not being used.
	private int GetNextDerbis(){
		// The search starts one past the last slot used, so pieces are reused in turn rather than
		// always the first.
		cursor = (cursor+1)%allDebris.Length;
		int forcedStop = 0;
		while(allDebris[cursor].isAwake){
			cursor = (cursor+1)%allDebris.Length;
			forcedStop++;
			// After one full lap with every piece busy the request is dropped and -1 is returned.
			// An empty pool divides by zero in the modulo.
			if(forcedStop == allDebris.Length) // prevents drops like crazy!?
				return -1;
		}
		// The index is stored so a parked mesh gets its own position in Kill.
		allDebris[cursor].debrisIdx = cursor;
		return cursor;
	}
	
	//spits out a burst of debris from a predefined group
	public void DebrisBurst(DebrisBurst.BurstType type, Vector3 spaceIn){
		cursor = (cursor+1)%allBurst.Length;
		int forcedStop = 0;
		// A burst must be idle and of the requested type; if none matches after one lap nothing
		// spawns.
		while(allBurst[cursor].isAwake || type != allBurst[cursor].burstType){
			cursor = (cursor+1)%allBurst.Length;
			forcedStop++;
			if(forcedStop == allBurst.Length) // prevents drops like crazy!?
				return;
		}
		
		allBurst[cursor].SpawnInSpace(spaceIn);
	}
}
