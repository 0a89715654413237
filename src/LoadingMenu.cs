/*
 * Forwards activation of its interface items to the loading fader, passing the item index to
 * LoadStart as the level number. The items come from the inspector or, when
 * autoPopulateWithChildren is set, from the UserInterfaceTouch components under that object.
 */
using UnityEngine;

public class LoadingMenu : CUMonoBehaviour, UserInterfaceListener
{
	/**
	 * required items, or suffer null refs
	 */
	public UserInterfaceItem[] uiItems;
    private LoadingFader fader = null;
    public GameObject autoPopulateWithChildren;
	public bool isActive = true;

    private void Start()
    {
        isActive = true;
        if (autoPopulateWithChildren != null)
        {
            uiItems = autoPopulateWithChildren.GetComponentsInChildren<UserInterfaceTouch>();
        }

        if (uiItems.Length > 0)
        {
            foreach (UserInterfaceItem item in uiItems)
            {
                item.AddListener(this);
            }
        }
    }

    /// <summary>
    /// Registers this menu on each replacement item.
    /// </summary>
    public void ReUp(UserInterfaceItem[] uiItemsReplacements)
    {
        uiItems = uiItemsReplacements;
        foreach (UserInterfaceItem item in uiItems)
        {
            item.AddListener(this);
        }
    }

	public void Activated(int idx)
	{	if(!isActive)
			return;
		
		// The fader is looked up on the first activation and kept for later ones.
		if(fader == null)
	       fader = FindObjectOfType(typeof(LoadingFader)) as LoadingFader;
        
		fader.LoadStart(idx);
	}
	
	public void Selected(int idx)
	{	
	}
	
	public bool isBlockable()
	{	return true;
	}
	
	public override void CentralUpdate(float dt)
	{	
	}
}
