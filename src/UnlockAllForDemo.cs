/*
 * When activated, broadcasts unlockAll and then reloads the menu through the loading fader.
 */
using UnityEngine;

public class UnlockAllForDemo : MonoBehaviour, UserInterfaceListener {

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
	}
	
	public void Activated(int idx){
		Messenger.Invoke("unlockAll");
		LoadingFader.GetFader().LoadMenu();
	}
	public void Selected(int idx){
	}
	public bool isBlockable(){
		return true;
	}
}
