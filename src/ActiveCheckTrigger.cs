/*
 * Fires a remote trigger with the main player's collider once none of its ReActivateMe objects
 * report an active status, then sleeps until a wake-up finds one of them active again.
 */
using UnityEngine;

public class ActiveCheckTrigger : CUMonoBehaviour {
	public RemoteTriggerReciever reciever;
	public MonoBehaviour recieverObject;
	public ReActivateMe[] activeCheck;
	public int id;
	public bool start;
	public GameObject myObject;
	void Start () {
		// The as cast leaves reciever null when recieverObject is not a RemoteTriggerReciever.
		reciever = recieverObject as RemoteTriggerReciever;
		myObject = gameObject;
	}
	public override void WakeUp(){
		foreach(ReActivateMe rr in activeCheck){
			if(rr.myStatus){
				isAwake = true;
			}
		}
	}
	public override void CentralUpdate(float dt)
	{
		if(!myObject.active){
			return;
		}
		
		bool triggerLeave = true;
		foreach(ReActivateMe rr in activeCheck){
			if(rr.myStatus){
				triggerLeave = false;
			}
		}
		
		if(triggerLeave){
			reciever.RemoteTrigger(SharedInfo.mainPlayerController.collider, 0);
			isAwake = false;
		}
			
	}
}
