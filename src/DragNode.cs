/*
 * Turns contact with colliders tagged Drag into interface events. Each trigger frame re-arms a
 * 0.05 s selection window. While that window runs, Update sends SELECT every frame, and it sends
 * ACTIVATE only when the broker reports ACTIVATE and the 0.5 s cooldown is idle.
 */
using UnityEngine;

public class DragNode : UserInterfaceItem {

	Timer activateCooldown = new Timer();
	Timer dragSelection = new Timer();

	Transform myTransform;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}

	// Update is called once per frame
	public void Update () {
		if(dragSelection.isRunning){
			CheckActivate();
			dragSelection.RunEnd(Time.deltaTime);
			SendAction(InteractionType.SELECT,myTransform.position);
		}
		if(activateCooldown.isRunning){
			activateCooldown.RunEnd(Time.deltaTime);
		}
	}
	
	public void CheckActivate(){
		if(dragSelection.isRunning  && !activateCooldown.isRunning &&myInterfaceBroker.actionType == InteractionType.ACTIVATE){
			SendAction(InteractionType.ACTIVATE,myTransform.position);
			activateCooldown.Countdown(0.5f);
		}
	}

	/// <summary>
	/// Entry goes through the same path as stay, so the first contact frame already opens the
	/// window; the window lapses about 0.05 s after contact ends.
	/// </summary>
	public void OnTriggerEnter(Collider other){
		OnTriggerStay(other);
	}

	public void OnTriggerStay(Collider other){
		if(other.CompareTag("Drag")){
			dragSelection.Countdown(0.05f);
		}
	}
}
