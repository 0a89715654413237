using UnityEngine;

public class UserInterfaceUtility : MonoBehaviour,UserInterfaceListener {

	public UserInterfaceItem uiItem;

	void Awake(){
		if(uiItem==null){
			// With no item assigned, it attaches to one on this object. uiItem stays null if there
			// is none.
			uiItem = UserInterfaceItem.ListenToSelf(this.gameObject,this);
		}else{
			uiItem.AddListener(this);
		}
	}

	//potential cases: keyboard, mousewheel, touch, keydown, click, hold
	public virtual void Activated(int idx){
		
	}
	
	//each tick while pressed 
	public virtual void Selected(int idx){
	}
	
	public virtual bool isBlockable(){
		return true;
	}
}
