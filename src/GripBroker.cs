/*
 * Registers itself as the shared grip broker and builds a ColliderBroker over Gripable components,
 * so a touched collider can be resolved to its Gripable.
 */
using UnityEngine;

public class GripBroker : CUMonoBehaviour{
	ColliderBroker gripBroker;

	// Use this for initialization
	void Start (){
		SharedInfo.gripBroker = this;
		gripBroker = gameObject.AddComponent("ColliderBroker") as ColliderBroker;
		gripBroker.Populate(typeof(Gripable));
	}
	
	public Gripable matchGripable(Collider other, Vector3 position){
		// The as-cast yields null when the matched object is not a Gripable.
		return gripBroker.MatchCollider(other, position) as Gripable;
	}
	
}
