/*
 * Turns a grip hold half a turn about its local X axis over half a second. It flips face up when
 * the hold is gripped or the player rises above it, and back down once it is released and the
 * player is below. The Gripable is locked for the first flip until the countdown ends, and the
 * impact animation plays its landing clip then loops.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class GripFlip : CUMonoBehaviour{
	public Gripable grip;
	public Transform gripTransform;
	public GripFlipType gripFlipType;
	
	public enum GripFlipType{
		BOTTOM_TOP, SQUARE
	}
	public bool  faceUp;
	private bool  isGrip;
	public Animation impact;
	private float rotation;
	private Timer gripFlip;
	void Start (){
		gripTransform.rotation = new Quaternion(180, 0, 0, 0);
		// rotation holds the angle already applied, starting at π to match the upside-down start
		// pose.
		rotation = Mathf.PI;
	}
	
	override public void CentralUpdate (float dt){
		if( grip == null)
			return;
		
		isGrip = grip.isGrip;
		
		// The faceUp check makes this fire once per flip rather than every frame the condition
		// holds.
		if((isGrip || SharedInfo.mainPlayer.y > gripTransform.position.y) && !faceUp){
			faceUp = true;
			grip.isLocked = true;
			gripFlip.Countdown(.5f);
			impact.CrossFade("Land_Top");
			impact.CrossFadeQueued("Loop");
		}
		
		if(!isGrip && faceUp){
			if(SharedInfo.mainPlayer.y < gripTransform.position.y){
				faceUp = false;
				gripFlip.Countdown(.5f);
			}
		}
		
		if(gripFlip.isRunning){
			if(gripFlip.RunEnd(dt)){
				grip.isLocked = false;
				if(isGrip){
					impact.CrossFade("Land_Top");
					impact.CrossFadeQueued("Loop");
				}
			}
			
			if(faceUp){
				// Only the difference from the angle already applied is turned each frame. For
				// example, at 40% of the countdown the target is 0.4π; if 0.3π was already
				// applied, the hold turns 0.1π more.
				gripTransform.RotateAroundLocal(Vector3.right, gripFlip.GetPercent()*Mathf.PI - rotation);
				rotation = gripFlip.GetPercent()*Mathf.PI;
			}else{
				gripTransform.RotateAroundLocal(Vector3.right, (1-gripFlip.GetPercent())*Mathf.PI - rotation);
				rotation = (1-gripFlip.GetPercent())*Mathf.PI;
			}
		}
	}
}
