/*
 * Lets a touch drag an object in its own plane. The object follows the broker's last touch point,
 * can be locked on either axis, and can be boxed between the top and bottom markers. Selected
 * starts a drag. Activated, or losing all touches, ends it and starts recoverDelay. Once that
 * delay is over, CentralUpdate eases the object back toward home, and childDrag moves by the same
 * displacement. BlockDelayBreak makes Activated do nothing until a running recoverDelay finishes.
 */
using UnityEngine;

public class Dragable : CUMonoBehaviour, UserInterfaceListener {

	public InterfaceBroker myInterfaceBroker;
	public bool isSelected = false;
	private bool isActivated = false;
	private Vector3 tmpVector = new Vector3();

	private Vector3 home;
	private Vector3 offset;
	private bool setOffset = false;

	public Transform top;
	public Transform bottom;

	public float recoverDelay;
	private Timer delay = new Timer();

	private float distanceFromBroker;
	private Transform myTransform;
	private Vector3 myPosition;
	public Transform childDrag;
	private Vector3 childHome;

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);		
		myTransform = transform;
		// home is set only here, so the easing and SnapToCenter always aim at the start position,
		// even if other code moves the object later.
		home = transform.position;
		if(childDrag!=null){
			childHome = childDrag.position;
		}
		if(myInterfaceBroker == null){
			myInterfaceBroker = InterfaceBroker.RecursiveBrokerCheck(transform);
		}
		myCollider = collider;
	}

	//stopper for birds that go to center and pixie try again
	bool blockDelayBreak = false;
	public void BlockDelayBreak(){
		blockDelayBreak = true;
	}

	public void Activated(int idx){
		if(blockDelayBreak){return;}
		isSelected = false;
		delay.Countdown(recoverDelay);
	}

	public void Selected(int idx){
		// Selection is accepted when the delay is idle or when BlockDelayBreak is not set;
		// accepting it cancels any pending recoverDelay.
		if(!delay.isRunning || !blockDelayBreak){
			isSelected = true;
			delay.End();
		}
	}

	public bool isBlockable(){
		return true;
	}

	//does not auto expose constraints -- layout must be changed directly on the object
	public bool constraints;
	public bool yLock;
	public bool xLock;

	///this requests a fairly special case behavior, not intended for re-use:
	public bool mustCenter;

	public override void CentralUpdate(float dt){
		if(isSelected){
			myPosition = myTransform.position;
			distanceFromBroker = Vector3.Distance(myInterfaceBroker.myTransform.position,myPosition);
			// The object only follows the touch while the broker reports SELECT. Under any other
			// action it holds still, and it drops the selection once no touches remain.
			if(myInterfaceBroker.actionType != InteractionType.SELECT){
				if(SharedInfo.interaction.touchCount==0){
					isSelected = false;
					delay.Countdown(recoverDelay);
				}
				return;
			}
			tmpVector = myInterfaceBroker.GetLastTouch(distanceFromBroker);
			tmpVector.z = myPosition.z;
			// Lowers the target by a tenth of the local y, e.g. a localPosition.y of 2 shifts it
			// down by 0.2.
			tmpVector.y-=myTransform.localPosition.y/10f;
			if(yLock){
				tmpVector.y = myPosition.y;
			}
			if(xLock){
				tmpVector.x = myPosition.x;
			}
			if(constraints){
				// If the target, minus the offset, falls outside the top/bottom box, this frame is
				// skipped and the object stays where it was.
				if(tmpVector.x-offset.x>top.position.x || tmpVector.y-offset.y>top.position.y || tmpVector.x-offset.x<bottom.position.x || tmpVector.y-offset.y<bottom.position.y){
					tmpVector = myPosition+offset;
					return;
				}
			}
			// On the first drag frame, the gap between the touch and home is kept as the offset so
			// the object does not jump to the finger. With mustCenter the offset is left as is
			// (zero after a finished delay), so the object centres on the touch.
			if(!setOffset){
				setOffset = true;
				if(!mustCenter){
					offset = tmpVector - home;
				}
			}
			myTransform.position = tmpVector-offset;
			myPosition = tmpVector-offset;
			if(childDrag!=null){
				// childDrag only follows once the object is more than 0.1 units from home.
				if((myPosition-home).magnitude>0.1f){
					childDrag.position = childHome+(myPosition-home);
				}	
			}
		}else{
			setOffset = false;
			// Return easing waits until the delay is over and the broker is not reporting
			// ACTIVATE.
			if(!delay.isRunning && myInterfaceBroker.actionType != InteractionType.ACTIVATE && myTransform!=null){
				if((myPosition-home).magnitude>0.1f){
					myPosition = myTransform.position;
					tmpVector = myPosition;
					// Each tick closes dt*10 of the remaining gap, e.g. at dt 0.02 it closes 20%
					// per tick. The motion slows near home and stops once inside 0.1 units.
					tmpVector += (home-tmpVector)*dt*10;
					myTransform.position = tmpVector;
					myPosition = tmpVector;
					if(childDrag!=null){
						if((myPosition-home).magnitude>0.1f){
							childDrag.position = childHome+(myPosition-home);
						}	
					}
				}
			}
		}
		// When recoverDelay finishes, the block flag is cleared and the offset is zeroed.
		if(delay.isRunning && delay.RunEnd(dt)){
			isSelected = false;
			blockDelayBreak = false;
			setOffset=true;
			offset = Vector3.zero;
		}
	}

	private Collider myCollider;

	public void SnapToCenter()
	{
		// Jumps straight to home with no easing, and puts childDrag back at its own start.
		myTransform.position = home;
		if(childDrag!=null){
			childDrag.position = childHome;
		}
	}
}
