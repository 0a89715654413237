/*
 * Blocks attacks on contact: collision and trigger entry both funnel into the stay handler, which
 * asks the shared attack broker for the matching Attackable and blocks it.
 */
using UnityEngine;

public class BlockingObstacle : MonoBehaviour {
	private Transform myTransform;
	
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	void OnCollisionEnter(Collision other){
		OnTriggerEnter(other.collider);
	}
	
	void OnTriggerEnter(Collider other){
		OnTriggerStay(other);
	}
	
	void OnTriggerStay(Collider other){
		if(other.CompareTag("Attackable")){
			Attackable att = SharedInfo.attackBroker.matchAttackable(other,myTransform.position);
			if(att!=null) {
				att.Block();
			}
		}
	}
}
