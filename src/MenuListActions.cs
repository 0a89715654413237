/*
 * A menu entry that, on activation, makes its target list active and every other list passive with
 * this entry's index marked. The static roster and popUps arrays are refilled in each instance's
 * Start. The push field remembers a list that was active when it was made passive, so ActivatePush
 * can restore it.
 */
using UnityEngine;

public class MenuListActions : MonoBehaviour, UserInterfaceListener
{
	bool isSelected = false;
	
	public MenuList activate;
	public int menuItemIdx;
	Transform myTransform;
	
	public float speed = 1.0f;
	
	public static MenuList[] roster = null;
	public static MenuConfirm[] popUps = null;
	public static MenuList push = null;
	public bool popPush = false;
	
	void Start () 
	{	UserInterfaceItem.ListenToSelf(gameObject, this);
		
		roster = FindObjectsOfType(typeof(MenuList)) as MenuList[];
		popUps = FindObjectsOfType(typeof(MenuConfirm)) as MenuConfirm[];
	}
	
	public void Activated(int idx)
	{	if(activate!= null)
			activate.SetActive();
			
		MenuListPassive(activate, menuItemIdx);
			
		// popPush clears the remembered list after this activation.
		if(popPush)
			push = null;
	}
	
	public void Selected(int idx)
	{	isSelected = true;
	}
	
	public bool isBlockable()
	{	return true;
	}

    public static void MenuListPassive(MenuList activateMe, int menuItemIdxIn)
	{	foreach(MenuList m in roster)
		{	if(m != activateMe)
			{	if(!m.passive)
					push = m;
					
				m.SetPassive(menuItemIdxIn);
			}
		}
		
		foreach(MenuConfirm m in popUps)
		{	if(!m.transition.isRunning)
			if(m.showMe)
				m.Hide();
		}
	}
	
	public static void ActivatePush()
	{	if(push != null)
		{	Debug.Log("ActivatePush " + push.name);
			push.SetActive();
		}
	}
}
