using UnityEngine;

//Marker for a spawn, mostly used for its gateIdx.
public class SpawnPoint : MonoBehaviour
{
	public int gateIdx;
	public string iconFile;
	public Transform myTransform;
	
	void Start()
	{
		myTransform = transform;
	}
	
	//Activates the gate this spawn point belongs to.
	public void Respawn()
	{
		// Turns on gate gateIdx in the vertical gating.
		SharedInfo.verticalGating.ActivateGate(gateIdx);
	}
	
	//Draws an icon so spawns can be seen in the editor.
	void OnDrawGizmos () {
	   // Unity looks iconFile up in the Assets/Gizmos folder.
	   Gizmos.DrawIcon (transform.position, iconFile);
	}
}
