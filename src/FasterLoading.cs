/*
 * Cycles a saved loading option through three states on each activation. It stores the option as
 * two PlayerPrefs flags, sets AssetBundleLoader's static block switches and shows the state on a
 * text label.
 */
using UnityEngine;

public class FasterLoading : MonoBehaviour, UserInterfaceListener {

	public enum LoadingState {ALL, MUSIC, NONE}
	public TextMesh myText;
	public LoadingState myState;

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf (gameObject, this);
		// The saved flags back to their state: 0/0 ALL, 1/0 MUSIC, 1/1 NONE.
		myState = (LoadingState) (PlayerPrefs.GetInt ("blockHighRes") + PlayerPrefs.GetInt ("blockMusic"));
		UpdateVisual ();
	}
	
	public void Activated (int idx) {
		// Wraps modulo 3, so activations step ALL, MUSIC, NONE, then back to ALL.
		myState = (LoadingState) ((((int) myState)+1)%3);
		PlayerPrefs.SetInt ("blockHighRes", myState == LoadingState.ALL?0:1);
		PlayerPrefs.SetInt ("blockMusic", myState == LoadingState.NONE?1:0);
		// Only ALL lets textures load, and only NONE also blocks music.
		AssetBundleLoader.blockTextureLoad = myState != LoadingState.ALL;
		AssetBundleLoader.blockMusicLoad = myState == LoadingState.NONE;
		UpdateVisual ();
	}

	void UpdateVisual()
	{
		myText.text = "LOAD STATE:" + myState;
	}

	public bool isBlockable() {
		return true;
	}

	public void Selected(int idx) {
		
	}

}
