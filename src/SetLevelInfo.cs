/*
 * A level button. Activating it sets the tracker's level type and current gate, taking the
 * player's saved gate when lastSaved is set, and selects a time trial if one is given.
 */
using UnityEngine;

public class SetLevelInfo : MonoBehaviour, UserInterfaceListener 
{
	UserInterfaceItem uiItem;
	Transform myTransform;
	
	public StatisticTracker.LevelType levelType;
	public bool lastSaved;
	public int level;
	public int gate;
	public int timeTrial = -1;

	void Start ()
	{
		uiItem = UserInterfaceItem.ListenToSelf(gameObject,this);
		myTransform = transform;
	}

	public void SetInfo(StatisticTracker.LevelType levelTypeIn, int levelIn, int gateIn)
	{
		levelType = levelTypeIn;
		level = levelIn;
		gate = gateIn;
	}

	public void Activated(int idx)
	{		
		StatisticTracker.levelType = levelType;	
			
		if(lastSaved)	
		{	
                StatisticTracker.currentGateIdx = StatisticTracker.player.gate.item;	
		}	
		else	
		{	
                StatisticTracker.currentGateIdx = gate;	
		}

		// The default of -1 means there is no time trial.
		if(timeTrial > -1)
		{
			StatisticTracker.SetTimeTrial(timeTrial);
		}
	}

	public void Selected(int idx)
	{																
		// Selecting writes the level into the item's idx, and leaves idx alone for level 0.
		if(level != 0)
		{			
			uiItem.idx = level;
		}
	}
	
	public bool isBlockable(){
		return true;
	}
}
