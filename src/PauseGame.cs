/*
 * A UI button that toggles the central pause state, listening on the UserInterfaceItem of its own
 * object.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour, UserInterfaceListener {
	UserInterfaceItem uiItem;

	// Use this for initialization
	void Start () 
	{
        // A UserInterfaceItem must be on this object, otherwise AddListener hits a null reference.
        uiItem = GetComponent("UserInterfaceItem") as UserInterfaceItem;
	  uiItem.AddListener(this);
	}
			
	public void Selected(int idx){
	}
	public bool isBlockable()
	{
		return true;
	}
	public void Activated(int idx)
	{
		Debug.Log("PauseActivate");
    SharedInfo.centralUpdate.SetPause( ! SharedInfo.centralUpdate.IsPaused() );	
	}	
}
