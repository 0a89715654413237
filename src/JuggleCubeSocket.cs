/*
 * Carries a juggled breakable through a portal to open a gate. When RemoteTrigger reports an
 * Attackable or Enemy and no countdown runs, the breakable is attached to a helper transform 2
 * units below the portal along entryAxis, and a 2-second countdown starts. CentralUpdate raises
 * the helper at 1.5 units per second, but only while it is on screen. When the countdown ends, it
 * pays out two coins, destroys the breakable, fires the gate with the stored id and detaches it.
 * The success renderer mirrors whether the gate is open.
 */
using UnityEngine;

public class JuggleCubeSocket : CUMonoBehaviour, RemoteTriggerReciever{
	Transform myTransform;
	public Transform portalIn;
	public Transform entryAxis;			//Will move the object on the Y axis at 1.5f*dt in the x,y plane axis local to entryAxis.rotation
	private Transform parentHold;
	public Gate gateTrigger;
	private Timer trigger;
	private int passId;
	public FallingBreakable juggleFocus;
	public Renderer juggleSuccess;
	
	// Use this for initialization
	void Start (){
		myTransform = transform;
		// The helper is parented to entryAxis with identity local rotation, so its local Y is
		// entryAxis's Y.
		parentHold = new GameObject().transform;
		parentHold.position = portalIn.position;
		parentHold.parent = entryAxis;
		parentHold.localRotation = Quaternion.identity;
	}
	
	public override void CentralUpdate (float dt){
		// Both the rise and the countdown freeze while off screen. Over the full 2 seconds the
		// helper climbs 3 units, from 2 below the portal to 1 above.
		if(trigger.isRunning && SharedInfo.cameraFocus.OnScreen(parentHold.position)){
			parentHold.localPosition += new Vector3(0, dt*1.5f, 0);
			if(trigger.RunEnd(dt)){
				SharedInfo.effectsMarket.SpawnAtPosition(portalIn.position, Effect.EffectType.COIN);
				SharedInfo.effectsMarket.SpawnAtPosition(portalIn.position, Effect.EffectType.COIN);
				juggleFocus.PortalDestory();
				// The gate receives the main player's collider together with the id saved when the
				// sequence began.
				gateTrigger.RemoteTrigger(SharedInfo.mainPlayerController.collider, passId);
				juggleFocus.parentHold = null;
				SharedInfo.audioMarket.PlayEffect(myTransform.position, AudioEffect.AudioEffectType.GATE);
			}
		}
		// Only writes when the state differs.
		if(juggleSuccess.enabled != gateTrigger.isOpen()){
			juggleSuccess.enabled = gateTrigger.isOpen();
		}
	}
	
	
	
	public void RemoteTrigger(Collider other, int id){
		if(other.CompareTag("Attackable") || other.CompareTag("Enemy")){
			if(!trigger.isRunning && juggleFocus.destroyOnPortal && gateTrigger != null){
				juggleFocus.parentHold = parentHold;
				parentHold.position = portalIn.position;
				parentHold.localPosition += new Vector3(0, -2, 0);
				SharedInfo.effectsMarket.SpawnAtPosition(parentHold.position, Effect.EffectType.SMOKE);
				trigger.Countdown(2);
				SharedInfo.audioMarket.PlayEffect(myTransform.position, AudioEffect.AudioEffectType.SMOKE);
				passId = id;
			}
		}
	}
}
