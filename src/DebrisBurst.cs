/*
 * Fires a preset set of debris meshes through the shared debris market from one point. It then
 * stays awake for burstLife, which the market uses to tell busy bursts from free ones.
 */
using UnityEngine;

public class DebrisBurst : CUMonoBehaviour {
	public enum BurstType{
		WOOD,
		ROBOT,
		WOOD_LARGE,
		GLASS
	};
	public BurstType burstType;
	public Transform[] burstMeshes;
	public Vector3[] burstDirection;
	public Vector3 rotation;
	public Vector3 tmpVector;
	
	public float burstLife;
	private Timer life;
	
	//Update time!
	public override void CentralUpdate (float dt)
	{
		if(life.RunEnd(dt))
			isAwake = false;
	}
	
	public override void WakeUp ()
	{
		isAwake = false;
	}
	
	public void SpawnInSpace(Vector3 spaceIn)
	{
		isAwake = true;
		life.Countdown(burstLife);
		for(int i = 0; i < burstMeshes.Length; i++){
			tmpVector = burstDirection[i];
			// Mirrors the horizontal direction when the burst point is right of x = 5; e.g. a
			// direction x of 3 becomes -3.
			if(spaceIn.x > 5)
				tmpVector.x *= -1;
			SharedInfo.debrisMarket.CreateDebris( spaceIn, tmpVector, rotation, burstMeshes[i], false);
		}
	}
}
