/*
 * Shakes the camera whenever any collider enters this object's trigger.
 */
using UnityEngine;

public class OnTriggerCameraShake : MonoBehaviour {
	
	void OnTriggerEnter(Collider other){
		SharedInfo.cameraScrolling.ShakeCamera(0.4f, 1.5f);
	}
}
