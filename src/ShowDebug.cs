/*
 * Hides every object in hidden, with their children, on the first Update. Activation shows them
 * again and broadcasts setDebug with false.
 */
using UnityEngine;

public class ShowDebug : MonoBehaviour, UserInterfaceListener {

	public GameObject[] hidden = new GameObject[0];
	private bool isHidden;

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
	}
	
	void Update () {
		if(!isHidden){
			isHidden = true;
			foreach(GameObject hideMe in hidden){
				hideMe.SetActiveRecursively(false);
			}
		}
	}

	public void Activated(int idx){
		foreach(GameObject hideMe in hidden){
			hideMe.SetActiveRecursively(true);
		}
		Messenger<bool>.Invoke("setDebug",false);
	}
	public void Selected(int idx){
	}
	public bool isBlockable(){
		return true;
	}
}
