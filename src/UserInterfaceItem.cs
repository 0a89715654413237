/*
 * Fans interaction events out to registered listeners. SendAction records the point, delta and
 * action type, then calls Selected or Activated on each listener with the item's idx. While a
 * blocker is set, the blocker receives the event first, and only listeners whose isBlockable
 * returns false still get it. The static helpers look on a game object for a UserInterfaceTouch
 * first, then a DragNode, and register on whichever they find.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserInterfaceItem : Brokerable {

	public List<UserInterfaceListener> listener = new List<UserInterfaceListener>();
	private bool _awake = false;
	private bool didCollide = false;

	public InteractionType interactionType;

	private int listenerCount = 0;

	public UserInterfaceListener blocker;
	public bool listenerBlocker = false;
	public Vector3 point = new Vector3();
	public Vector3 delta = new Vector3();
	/// <summary>
	/// idx is handed to every listener callback; the static AddListener overwrites it with
	/// idxReplace.
	/// </summary>
	public int idx = 0;

	public InterfaceBroker myInterfaceBroker;

	public static void AddListener(UserInterfaceListener listener, UserInterfaceItem item, int idxReplace){
		// A null item is ignored, so callers can pass an optional reference.
		if(item == null){	return;}
		item.AddListener(listener);
		item.idx = idxReplace;
	}

	void Awake(){
		myInterfaceBroker = InterfaceBroker.RecursiveBrokerCheck(transform);
	}

	public void AddListener(UserInterfaceListener listenerIn){
		if(listener == null){
			listener = new List<UserInterfaceListener>();
		}
		listener.Add(listenerIn);
	}

	public void AddBlocker(UserInterfaceListener blockerIn){
		// Only one blocker is held, and a later AddBlocker replaces it. RemoveBlocker only clears
		// the flag and leaves the reference in place.
		blocker = blockerIn;
		listenerBlocker = true;
	}
	public void RemoveBlocker(){
		listenerBlocker = false;
	}

	public void SendAction(InteractionType actionIn,Vector3 hitPoint){
		SendAction(actionIn,hitPoint,Vector3.zero);
	}

	public virtual void SendAction(InteractionType actionIn,Vector3 hitPoint,Vector3 deltaIn){
		point = hitPoint;
		interactionType = actionIn;
		delta = deltaIn;
		// E.g. with a blocker set, a listener returning true from isBlockable is skipped, while
		// one returning false still gets the call after the blocker.
		if(listenerBlocker){
			SendActionToListener(actionIn,blocker);
		}
		for(int i =0; i<listener.Count; i++){
			if(!listenerBlocker || !listener[i].isBlockable()){
				SendActionToListener(actionIn,listener[i]);
			}
		}
	}

	private void SendActionToListener(InteractionType actionIn,UserInterfaceListener listen){
		// Action types other than SELECT and ACTIVATE still update point and delta but reach no
		// listener.
		if(actionIn==InteractionType.SELECT){
			listen.Selected(idx);
		}else if(actionIn==InteractionType.ACTIVATE){
			listen.Activated(idx);
		}
	}

	public bool IsAwake(){
		// Starts false; only Wake and Sleep change it.
		return _awake;
	}
	public void Sleep(){
		_awake = false;
	}
	public void Wake(){
		_awake = true;
	}
	
	public static UserInterfaceItem ListenToSelf(GameObject objectIn,UserInterfaceListener listener){
		// Components are looked up by type name. A UserInterfaceTouch wins over a DragNode, and
		// null comes back when neither exists.
		UserInterfaceItem item = objectIn.GetComponent("UserInterfaceTouch") as UserInterfaceTouch;
		if(item!=null){
			item.AddListener(listener);
		}else{
			item = objectIn.GetComponent("DragNode") as DragNode;
			if(item != null){
				item.AddListener(listener);
			}
		}
		return item;
	}
	public static UserInterfaceItem AddBlockerToSelf(GameObject objectIn,UserInterfaceListener listener){
		UserInterfaceItem item = objectIn.GetComponent("UserInterfaceTouch") as UserInterfaceTouch;
		if(item!=null){
			item.AddBlocker(listener);
		}else{
			item = objectIn.GetComponent("DragNode") as DragNode;
			if(item != null){
				item.AddBlocker(listener);
			}
		}
		return item;
	}
	public static UserInterfaceItem RemoveBlocker(GameObject objectIn){
		UserInterfaceItem item = objectIn.GetComponent("UserInterfaceTouch") as UserInterfaceTouch;
		if(item!=null){
			item.RemoveBlocker();
		}else{
			item = objectIn.GetComponent("DragNode") as DragNode;
			if(item != null){
				item.RemoveBlocker();
			}
		}
		return item;
	}
}

/// <summary>
/// Adds nothing to its base; its type name is what ListenToSelf and the blocker helpers look up.
/// </summary>
public class UserInterfaceTouch : UserInterfaceItem {
	
}
