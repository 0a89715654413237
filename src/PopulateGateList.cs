/*
 * Activating this UI item fills the scene's StatHelperGateList with the gates of levelIdx; the
 * list is found once in Start.
 */
using UnityEngine;

public class PopulateGateList : MonoBehaviour, UserInterfaceListener 
{
	bool isSelected;
	Transform myTransform;
	public float speed = 1;
	StatHelperGateList gateList;
	public int levelIdx;
		
	void Start ()
	{
		UserInterfaceItem.ListenToSelf(gameObject,this);
		gateList = FindObjectOfType(typeof(StatHelperGateList)) as StatHelperGateList;		
	}

	public void Activated(int idx)
	{		
		gateList.PopulateGateList(levelIdx);		
	}

	public void Selected(int idx)
	{		
		isSelected = true;
	}
	
	public bool isBlockable(){
		return true;
	}
}
