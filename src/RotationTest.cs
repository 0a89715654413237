/*
 * Turns its own object around world up by 5 degrees per second of frame time for each Selected
 * event from its UserInterfaceItem.
 */
using UnityEngine;

public class RotationTest : CUMonoBehaviour, UserInterfaceListener {

	UserInterfaceItem uiItem;
	// Use this for initialization
	void Start () {
		uiItem = this.GetComponent("UserInterfaceItem") as UserInterfaceItem;
		uiItem.AddListener(this);
	}
	
	public void Activated(int idx){
	}

	public void Selected(int idx){
		transform.RotateAround(Vector3.up,5f*Time.deltaTime);
	}

	public bool isBlockable(){
		return true;
	}
}
