/*
 * A hazard volume that knocks a gripping player loose with a short hurt reaction. The same check
 * repeats every physics step while the player stays inside.
 */
using UnityEngine;

public class GripRelease : MonoBehaviour{

	// Use this for initialization
	void Start (){
	}
	
	void OnTriggerEnter(Collider other){
		if(other.CompareTag("Player") && SharedInfo.mainPlayerController.isGrip){
			SharedInfo.mainPlayerController.GripRelease();
			SharedInfo.mainPlayerController.QuickOuch();
		}
	}
	void OnTriggerStay(Collider other){
		OnTriggerEnter(other);
	}
	
}
