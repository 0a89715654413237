/*
 * Stores precomputed gating arrays; VerticalGating.Awake copies them when prePopulated is true
 * outside the macOS editor.
 */
using UnityEngine;

public class VerticalGatingPrePopulate : MonoBehaviour {

	public Gate[] gates;
	public int[] gateOrder;
	
	public ReActivateMe[] activateMe;
	public CoinSpot[]  	coins;
	public int[] 		activateGate;
	
	public SpawnPointInterval[]	spawnMe;
	public int[] 				spawnGate;
	
	public bool prePopulated = false;
}
