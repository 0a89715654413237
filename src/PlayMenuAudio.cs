/*
 * Plays the shared tap sound when a selection begins and the activate sound on activation. A 0.2 s
 * timer, re-armed by every Selected, keeps a held selection from repeating the tap.
 */
using UnityEngine;

public class PlayMenuAudio : CUMonoBehaviour, UserInterfaceListener {

	private Timer isSelected = new Timer();

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
	}
	
	public void Activated(int idx){
		MenuAudio.PlayActivate();
		isSelected.End();
	}

	public void Selected(int idx){
		if(!isSelected.isRunning){
			MenuAudio.PlayTap();
		}
		isSelected.Countdown(0.2f);
	}

	public bool isBlockable(){
		return false;
	}

	public override void CentralUpdate(float dt){
		isSelected.RunEnd(dt);
	}
}
