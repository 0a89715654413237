/*
 * Confirm/deny popup whose items both report to Activated. It passes true to confirmAction only
 * for the confirm item (index 0), then hides itself.
 */
using UnityEngine;

public class MenuConfirm : MenuTemplate, UserInterfaceListener
{
    public UserInterfaceItem confirm;
    public UserInterfaceItem deny;
    public MenuAction confirmAction;
    
    public void ManualStart()
    {
        Start();
    }
    private void Start()
    {	
        this.confirm.AddListener(this);
        this.confirm.idx = 0;
        
        // Deny is optional; without it, only confirm closes the popup.
        if(deny != null)
        {	this.deny.AddListener(this);
            this.deny.idx = 1;
        }
    }
    
    public void Activated(int idx)
    {	if(confirmAction != null)
    		confirmAction.Action(idx == 0);
		
        Hide();
    }
	
	public void Selected(int idx)
	{	
	}
	
	public bool isBlockable()
	{	return true;
	}
	
	public void Started(int idx)
	{	Selected(idx);
	}
}
