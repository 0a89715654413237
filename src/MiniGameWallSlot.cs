/*
 * Holds one wall position. Setup caches the Gripable under wallSpot and the transform, so it must
 * run before CheckGrip or HidePlatform; status records which kind of item occupies the slot.
 */
using UnityEngine;
public class MiniGameWallSlot : MonoBehaviour{
	public WallSlotStatus status;
	public WallSide side;
	
	public Transform wallSpot;
	
	private Gripable wallGrip;
	
	public Transform myTransform;
	public WallPlatform myPlatform;
	
	public float platformSize;
	
	public enum WallSlotStatus 
	{
		EMPTY 		= 0,
		STATIC 		= 1,
		BREAK 		= 2,
		LIMITED		= 3,
		ANY 		= 4,
		BLOCK		= 5
	}

	public enum WallSide
	{
		LEFT 		= 0,
		RIGHT 		= 1,
		CENTER 		= 2
	}
	
	public void Setup()
	{
		wallGrip = wallSpot.GetComponentInChildren<Gripable>();
		myTransform = transform;
	}
	
	public void HidePlatform()
	{
		if(myPlatform != null)
		{
			myPlatform.gameObject.SetActiveRecursively(false);
		}
		
		// Shifts the slot outward by platformSize, e.g. from x 0 to -1.5 on the left with size
		// 1.5. CENTER slots stay put, and each call shifts again.
		if(side == WallSide.LEFT)
		{
			myTransform.position -= new Vector3(platformSize, 0.0f, 0.0f);
		}
		else if(side == WallSide.RIGHT)
		{
			myTransform.position += new Vector3(platformSize, 0.0f, 0.0f);
		}
	}
	
	public bool CheckGrip()
	{
		if(wallGrip == null)
		{
			return false;
		}
		return wallGrip.isGrip;
	}
	
	public void LockGrip()
	{
		if(wallGrip != null)
		{
			wallGrip.isLocked = true;
		}
	}
	
	public void UnlockGrip()
	{
		if(wallGrip != null)
		{
			wallGrip.isLocked = false;
		}
	}
}
