/*
 * Runs a wall-climbing mini-game. SetupWall gathers slots under slotParent and items under
 * spotParent, and it must run first because every loop reads those arrays. While respawn runs,
 * CentralUpdate picks a random empty slot that is not being gripped, and SpawnItem deploys a free
 * item whose side, type and difficulty fit that slot. CheckMoved derives difficulty from the
 * wall's height and resets the wall whenever it moves. CheckBreakables recounts deployed BREAK
 * items each time the finishCheck timer fires.
 */
using UnityEngine;
public class MiniGameWall : CUMonoBehaviour
{	
	public Transform slotParent;
	private MiniGameWallSlot[] wallSlots;
	
	public Transform spotParent;
	private MiniGameWallSpotable[] spotables;
	public Transform hideSpot;
	
	private Timer respawn;
	
	/// <summary>
	/// Two-entry ring of positions of slots that recently received a LIMITED item. An entry with y
	/// of zero or less counts as empty, so replacing it with a new zeroed array clears it.
	/// </summary>
	private Vector3[] limited;
	private int limitedCusror;
	
	private Timer finishCheck;
	private int finishCount;
	
	public int breakableCount;
	
	public int difficulty = 0;
	private Vector3 myPosition;
	
	public void SetupWall()
	{
		spotables 	= spotParent.GetComponentsInChildren<MiniGameWallSpotable>();	
		wallSlots 	= slotParent.GetComponentsInChildren<MiniGameWallSlot>();
		MiniGameWallSpotable.hideSpot = hideSpot;
		
		foreach(MiniGameWallSlot slot in wallSlots)
		{
			slot.Setup();
		}
		
		HideAll();
		respawn.Countdown(0.01f);
		finishCheck.Countdown(0.1f);
		
		limited = new Vector3[2];
		
		respawn.End();
	}
	
	public void Reset()
	{
		HideAll();
		respawn.Countdown(0.01f);
		limited = new Vector3[2];
		limitedCusror = 0;
		
		finishCount = 1;
	}
	
	public bool isGrip()
	{
		foreach(MiniGameWallSlot slot in wallSlots)
		{
			if(slot.CheckGrip() == true)
			{
				return true;
			}
		}
		return false;
	}
	
	public void HideAll()
	{
		foreach(MiniGameWallSpotable spot in spotables)
		{
			spot.Hide();
		}
		respawn.End();
	}
	
	public void LockAll()
	{
		breakableCount = 0;
	}
	
	public void UnlockAll()
	{
		foreach(MiniGameWallSpotable spot in spotables)
		{
			// Adds to the current breakableCount without zeroing it; LockAll is what sets it back
			// to 0.
			if(spot.spotted == true && spot.statusType == MiniGameWallSlot.WallSlotStatus.BREAK)
			{
				breakableCount++;
			}
		}
		finishCount = breakableCount;
		
		respawn.End();
	}
	
	public bool IsSpawning()
	{
		return respawn.isRunning;
	}
	
	public void HidePlatforms()
	{
		for(int i = 0; i < wallSlots.Length; i++)
		{
			wallSlots[i].HidePlatform();
		}
	}
	

	public int CheckBreakables(float dt)
	{
		if(finishCheck.isRunning && finishCheck.RunReset(dt))
		{
			finishCount = 0;
			foreach(MiniGameWallSpotable spot in spotables)
			{
				if(spot.spotted == true && spot.statusType == MiniGameWallSlot.WallSlotStatus.BREAK)
				{
					finishCount++;
				}
			}
		}
		
		return finishCount;
	}
	
	public bool CheckMoved(int heightPerIn)
	{
		if(myPosition != transform.position)
		{
			myPosition = transform.position;
			// Truncating divide, e.g. y 25 with heightPerIn 10 gives difficulty 2.
			difficulty = (int)(myPosition.y / heightPerIn);
			Reset();
			return true;
		}
		return false;
	}
	
	public override void CentralUpdate(float dt)
	{
		if(respawn.isRunning && respawn.RunReset(dt))
		{
			int slotIdx = ChooseRandomEmpty();
			if(slotIdx < 0)
			{
				return;
			}
			if(wallSlots[slotIdx].CheckGrip() == true)
			{
				return;
			}
			
			SpawnItem(wallSlots[slotIdx], MiniGameWallSlot.WallSlotStatus.ANY);
		}
	}
	
	public bool SpawnItem(MiniGameWallSlot slot, MiniGameWallSlot.WallSlotStatus spawnType)
	{
		// Scans from a random start and wraps around, so the first fitting item wins; e.g. with 5
		// items and start 3 the order is 3, 4, 0, 1, 2.
		int orderStart = Random.Range(0, spotables.Length);
		for(int offset = 0; offset < spotables.Length; offset++)
		{
			int idx = (orderStart + offset) % spotables.Length;
			if(spotables[idx].spotted == false)
			{
				if(spawnType == MiniGameWallSlot.WallSlotStatus.ANY ||
					spotables[idx].statusType == spawnType)
				{
					if(spotables[idx].sideType == slot.side)
					{
						if(spotables[idx].statusType != MiniGameWallSlot.WallSlotStatus.LIMITED || LimitedTest(slot, spotables[idx]))
						{
							// Non-exact items allow any wall difficulty at or above theirs, while
							// exact items need an equal value; e.g. an item of 2 on a wall of 3
							// passes only when exactDifficulty is false.
							if((!spotables[idx].exactDifficulty && difficulty >= spotables[idx].difficulty) || difficulty == spotables[idx].difficulty)
							{
								spotables[idx].Deploy(slot);
								
								return true;
							}
						}
					}
				}
			}
		}
		respawn.End();
		return false;
	}
	
	public bool LimitedTest(MiniGameWallSlot slot, MiniGameWallSpotable spot)
	{
		// Rejects a slot within 2 units vertically of a recorded one, e.g. stored y 10 and slot y
		// 11.5. On a pass, the slot's position overwrites the oldest entry.
		for(int i = 0; i < limited.Length; i++)
		{
			if(limited[i].y > 0)
			{
				if(Mathf.Abs(limited[i].y - slot.myTransform.position.y) < 2.0f)
				{
					return false;	
				}
			}
		}
		
		limited[limitedCusror] = slot.myTransform.position;
		limitedCusror = (limitedCusror + 1) % limited.Length;
		return true;
	} 
	
	public int ChooseRandomEmpty()
	{
		int orderStart = Random.Range(0, wallSlots.Length);
		for(int offset = 0; offset < wallSlots.Length; offset++)
		{
			int idx = (orderStart + offset) % wallSlots.Length;
			if(wallSlots[idx].status == MiniGameWallSlot.WallSlotStatus.EMPTY)
			{
				return idx;
			}
		}
		respawn.End();
		return -1;
	}
}
