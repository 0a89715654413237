/*
 * When activated, wipes all saved PlayerPrefs, broadcasts clearRecords, sends setDebug with false,
 * and then reloads the menu through the loading fader.
 */
using UnityEngine;

public class ClearPlayerPrefsUI : MonoBehaviour, UserInterfaceListener {

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
	}

	public void Activated(int idx){
		PlayerPrefs.DeleteAll();
		Messenger.Invoke("clearRecords");
		Messenger<bool>.Invoke("setDebug",false);
		LoadingFader.GetFader().LoadMenu();
	}
	public bool isBlockable(){
		return true;
	}
	public void Selected(int idx){
	}
}
