/*
 * Routes touches from SharedInfo.interaction to user-interface items under one camera. Awake sets
 * the late update type and builds a ColliderBroker over UserInterfaceTouch components. While
 * enabled it listens for the "touch" message: TouchMe takes the last valid touch in the
 * dictionary's iteration and turns its phase into SELECT or ACTIVATE. It then raycasts from that
 * point and sends the action to the UserInterfaceItem whose collider was hit. Activate switches
 * the component on or off, which adds or removes the listener.
 */
using System;
using UnityEngine;

public class InterfaceBroker : CUMonoBehaviour {

	public enum InterfaceType 
	{
		BUTTON,
		POPUP
	}
	
	public bool isActive = false;
	private GameObject myObject;
	private ColliderBroker broker;
	private DragNode[] nodeRoster;
	public Camera UserInterfaceCamera;
	public Transform myTransform;
	private RaycastHit hit;
	private Timer justActivated;
	private Ray ray;
	private Vector3 checkPosition;
	public InteractionType actionType = InteractionType.NONE;
	public GenericTouch myTouch;
	private Timer running;
	
	private void Awake()
	{
		updateType = UpdateType.LATE;
		broker = (ColliderBroker)gameObject.AddComponent("ColliderBroker");
		broker.Populate(typeof( UserInterfaceTouch ));
		nodeRoster = (DragNode[])FindObjectsOfType(typeof(DragNode));
		hit = new RaycastHit();
		if(UserInterfaceCamera == null)
		{
			UserInterfaceCamera = (Camera)GetComponent("Camera");
		}
		myObject = gameObject;
		myTransform = transform;
	}

	public void Activate( bool active )
	{
		enabled = active;
		isActive = active;
		if(isActive)
		{
			// For 0.2 s after activation TouchMe only runs this timer down and ignores touches.
			justActivated.Countdown( 0.2f );
		}
	}
	
	void OnEnable()
	{
		Messenger.AddListener( "touch", TouchMe );
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener( "touch", TouchMe );
	}

	public void ReStart()
	{
		broker.Populate(typeof( UserInterfaceTouch ));
		nodeRoster = (DragNode[])FindObjectsOfType(typeof(DragNode));
	}
	
	public void TouchMe()
	{	
		if(!isActive ||  !myObject.active || justActivated.isRunning) 
		{
			justActivated.RunEnd(Time.deltaTime);
			return;
		}
		
		checkPosition = Vector3.zero;
		running.RunEnd( Time.deltaTime );
		foreach( GenericTouch touch in SharedInfo.interaction.touchDictionary.Values )
		{
			if(ValidTouch( touch.position ) )
			{
				// Each valid touch extends running by 0.05 s, so an action stays live briefly
				// after touches stop arriving.
				running.Countdown(0.05f);
				if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
				{
					actionType = InteractionType.SELECT;
				}
				else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					actionType = InteractionType.ACTIVATE;	
				}
				checkPosition = touch.position;
				myTouch = touch;
			}
		}
		if(!running.isRunning)
		{
			if(actionType == InteractionType.NONE )
			{
				running.Countdown(0.05f);
				actionType = InteractionType.ACTIVATE;	
			}else{
				actionType = InteractionType.NONE;
				return;
			}
		}
		
		// checkPosition.x > 0 rejects the zero left when no touch was valid in this call, and
		// touches on the screen's left edge.
		if(running.isRunning && checkPosition.x > 0 && ValidTouch( checkPosition ) )
		{
			ray = UserInterfaceCamera.ScreenPointToRay( checkPosition );
		 	// Only colliders within 100 units are hit, and the action is sent only if broker
		 	// matches the collider to a UserInterfaceItem.
		 	if (Physics.Raycast( ray, out hit, 100))
    		{	
				UserInterfaceItem interact = (UserInterfaceItem)broker.MatchColliderSafe( hit.collider );
				if(interact != null)
				{
					interact.SendAction( actionType, hit.point, myTouch.delta );
				}
			}
		}
	}
	
	public Vector3 GetLastTouch(float distanceFromBroker)
	{
		ray = UserInterfaceCamera.ScreenPointToRay( checkPosition );
		return ray.GetPoint( distanceFromBroker );
	}
	
	/// <summary>
	/// Pixels are normalized by screen size to compare with the camera's viewport rect, e.g.
	/// (512,384) on a 1024x768 screen becomes (0.5,0.5).
	/// </summary>
	public bool ValidTouch( Vector2 position)
	{
		Vector2 normal = position;
		normal.x/=Screen.width;
		normal.y/=Screen.height;
		return UserInterfaceCamera.rect.Contains( normal );
	}
	
	/// <summary>
	/// Walks up the parent chain and returns the nearest InterfaceBroker, or null past the root.
	/// </summary>
	public static InterfaceBroker RecursiveBrokerCheck( Transform checkMe )
	{
		if(checkMe == null)
		{
			return null;
		}
		InterfaceBroker broker = (InterfaceBroker)checkMe.GetComponent( "InterfaceBroker" );
		if(broker == null)
		{
			return RecursiveBrokerCheck( checkMe.parent );
		}
		return broker;
	}
}
