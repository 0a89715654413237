/*
 * Flips the global debug flag on activation, then reloads through the fader's LoadStart with the
 * item's index.
 */
using UnityEngine;

public class ToggleDebug : MonoBehaviour, UserInterfaceListener 
{	
	void Start ()
	{
		UserInterfaceItem.ListenToSelf(gameObject,this);
	}

	public void Activated(int idx)
	{		
		StatisticTracker.debug = !StatisticTracker.debug;
		LoadingFader.GetFader().LoadStart(idx);
	}

	public void Selected(int idx)
	{
	}
	
	public bool isBlockable(){
		return true;
	}
}
