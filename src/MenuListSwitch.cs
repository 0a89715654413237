/*
 * On activation, retargets listSwitch so its later activations open toMe; a null toMe leaves it
 * unchanged.
 */
using UnityEngine;

public class MenuListSwitch : MonoBehaviour, UserInterfaceListener
{	
	public MenuListActions listSwitch;
	public MenuList toMe;

	// Use this for initialization
	void Start()
	{	UserInterfaceItem.ListenToSelf(gameObject, this);
	}
	
	public void Activated(int idx)
	{	if(toMe != null)
			listSwitch.activate = toMe;
	}
	
	public void Selected(int idx)
	{	
	}
	
	public bool isBlockable()
	{	return true;
	}
}
