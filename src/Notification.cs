/*
 * Shows or hides a badge renderer whose dismissal persists in PlayerPrefs under a key built from
 * the prefix and the name. Leaf notifications, which have no children, load that state and are on
 * until dismissed. Parents are on when any child is on. Leaves fire "notifyParents" when disabled
 * or when they leave view, so registered parents recompute. SetNotification skips the update when
 * manualNotification is set.
 */
using UnityEngine;

public class Notification : MonoBehaviour {
	public static readonly string NOVELTY="novelty";
	public static readonly string CONTENT_LOCK="contentLock";
	
	public enum NotificationPrefix { NONE, NOVELTY, CONTENT_LOCK, COSTUME, LOW_STAR }
	private bool turnOffNotification=false;
	public GameObject myNotification;
	private Renderer myNotificationRenderer;
	public Notification[] myChildren;
	public string notificationName;
	public NotificationPrefix notificationPrefix=NotificationPrefix.NONE;
	
	public VirtualPurchaseItem myVPI;
	
	public bool manualNotification;	// for equipment screen turn off manually
	
	public static void TurnOffNotification(NotificationPrefix prefix, string nameIn)
	{
		// Items with prefix NONE never write a key.
		if (prefix!=NotificationPrefix.NONE)
			PlayerPrefs.SetInt(prefix.ToString()+"."+nameIn, 1);		
	}
	
	public bool myState = false;	// otherwise looped parents will enable each other
	
	public void TurnOff()
	{
		TurnOffNotification(notificationPrefix, notificationName);
		myState = false;
		ManualSetNotification();
	}
	
	public void ReWake()
	{
		// Leaves restore their state from PlayerPrefs; parents clear their own state and get their
		// visibility from their children.
		if (myChildren.Length == 0)
		{
			LoadPreference();
			SetNotification();
		}
		else
		{
			myState = false;	
		}
		// This overwrites whatever SetNotification just set with myState, so a parent's badge
		// starts hidden.
		if (myNotificationRenderer!=null)
			myNotificationRenderer.enabled = myState;		
	}
	
	public void ParentMe()
	{
		// only register for self with children, and only once
		if (myChildren.Length!=0)
		{
			// Removing first keeps Start and OnEnable from registering the handler twice.
			Messenger.RemoveListener("notifyParents",NotifyParents);
			Messenger.AddListener("notifyParents",NotifyParents);		
		}
	}

	// Use this for initialization
	void Awake () 
	{
		myNotificationRenderer = myNotification.renderer;
		ReWake();
		
		if (myVPI==null)
			myVPI = GetComponent<VirtualPurchaseItem>() ;
	}
	void Start(){
		ParentMe();
		SetNotification();		
	}

	void OnEnable (){
		if (myChildren.Length>0)
			ParentMe();		
	}
	void OnDestroy(){
		if (myChildren.Length>0)
			Messenger.RemoveListener("notifyParents",NotifyParents);		
	}
	
	void OnDisable()
	{
		myState = false;
		if (turnOffNotification)
			TurnOff();
		if (myChildren.Length == 0)
			Messenger.Invoke("notifyParents");
	}
	
	void NotifyParents()
	{
		SetNotification();
	}
	
	public bool NotificationOn()
	{
		// this==null catches a destroyed Unity object still held in a parent's child array.
		if (this==null || notificationPrefix == NotificationPrefix.NONE || myNotification.active==false)
			return false;
		// hide boat with lock
		if (myVPI!=null && !SharedInfo.checkLock.IsUnlock(myVPI.lockUntil))
			return false;
	  // Recursive, so one child that is on anywhere below turns this parent on; for parents,
	  // CheckPreference always returns false.
	  foreach (Notification n in myChildren)
			if (n.NotificationOn() == true)
				return true;
		
		return CheckPreference();
	}
	
	public void ManualSetNotification()
	{
		if (myNotificationRenderer!=null)
			myNotificationRenderer.enabled = NotificationOn();
	}
	
	void SetNotification()
	{
		if (manualNotification==false && myNotificationRenderer!=null)
			myNotificationRenderer.enabled = NotificationOn();
	}
	
	public void ForceNotificatin( bool forceOn)
	{
		if (myNotificationRenderer!=null)
			myNotificationRenderer.enabled = forceOn;
	}
	
	bool CheckPreference()
	{
		if (myChildren.Length ==0 && notificationPrefix!=NotificationPrefix.NONE)
			return myState;
		return false;
	}
	
	void LoadPreference()
	{
		int turnedOff = PlayerPrefs.GetInt(notificationPrefix.ToString()+"."+notificationName );
		// A missing key reads as 0, so an item that was never dismissed starts with its
		// notification on.
		myState = turnedOff!=1 ? true : false ;
	}	
	
	// For turning off novelties for the sort by novelty item list
	void OnBecameVisible()
	{
		SetNotification();
		// Once the badge is seen, leaving view clears myState for the session, and disabling the
		// object makes the dismissal persist through TurnOff.
		if (notificationPrefix!=NotificationPrefix.NONE && myState == true)
			turnOffNotification = true;
	}
	void OnBecameInvisible()
	{
		// turn off novelty notification
		if (myState==true && turnOffNotification == true)
		{
			myState = false;
		}
		SetNotification();

		if (myChildren.Length == 0)
			Messenger.Invoke("notifyParents");
	}
}
