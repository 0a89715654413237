/*
 * An item that can occupy a wall slot. Deploy moves it to the slot's wallSpot and writes its
 * statusType into the slot; Hide parks it at the static hideSpot shared by every item and marks
 * the slot EMPTY.
 */
using UnityEngine;
public class MiniGameWallSpotable : CUMonoBehaviour{
	public bool spotted;
	public ReActivateMe activateMe;
	
	public Transform myTransform;
	public MiniGameWallSlot.WallSlotStatus statusType;
	private MiniGameWallSlot mySlot;
	public MiniGameWallSlot.WallSide sideType;
	
	public static Transform hideSpot;
	
	public int difficulty;
	public bool 	exactDifficulty;
		
	
	private void Awake()
	{
		myTransform = transform;
		
		if(activateMe == null)
		{
			activateMe = GetComponentInChildren<ReActivateMe>();
		}
	}
	
	public void Deploy(MiniGameWallSlot slot)
	{
		mySlot 				= slot;
		isAwake 			= true;
		spotted 			= true;
		myTransform.position = slot.wallSpot.position;
		
		mySlot.status 		 = statusType;
		
		if(activateMe != null)
		{
			activateMe.ReActivate();
		}
		
	}
	
	public void Hide()
	{
		isAwake 			= false;
		spotted 			= false;
		myTransform.position = hideSpot.position;
		
		if(mySlot != null)
		{
			mySlot.status = MiniGameWallSlot.WallSlotStatus.EMPTY;
		}
		mySlot = null;
		
	}
	
	public override void CentralUpdate(float dt)
	{
		// Once the child ReActivateMe reports inactive, a deployed item hides itself and frees its
		// slot.
		if(activateMe != null && spotted == true && activateMe.myStatus == false)
		{
			Hide();
		}
	}
	
}
