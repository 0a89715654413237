/*
 * An editor icon marker that deactivates its whole GameObject, children included, when a
 * Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class Spot : MonoBehaviour {
	private Transform myTransform;
	private GameObject myObject;
	public string iconFile;

	void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position, iconFile);
	}
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
		myObject = gameObject;
	}
	void OnTriggerEnter(Collider other){
		if(other.CompareTag("Player")) {
			myObject.SetActiveRecursively(false);
		}
	}
}
