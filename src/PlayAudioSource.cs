/*
 * Plays selectedAudio when a selection begins and activatedAudio on activation. Each Selected
 * re-arms a 0.2 s timer, so a held selection plays once. Activation ends the timer, so the next
 * selection sounds again.
 */
using UnityEngine;

public class PlayAudioSource : CUMonoBehaviour, UserInterfaceListener {

	public AudioSource selectedAudio = null;
	public AudioSource activatedAudio = null;

	private Timer isSelected = new Timer();

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
	}

	public void Activated(int idx){
		if(activatedAudio!=null){
			activatedAudio.Play();
		}
		isSelected.End();
	}

	public void Selected(int idx){
		if(!isSelected.isRunning && selectedAudio!=null){
			selectedAudio.Play();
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
