/*
 * Disables every AudioListener that FindObjectsOfType returns when the audio:listener:off message
 * arrives; OnDestroy removes the listener so no message reaches a destroyed object.
 */
using UnityEngine;

public class AudioListenerOff : MonoBehaviour {


	// Use this for initialization
	void Awake () {
		Messenger.AddListener("audio:listener:off",AudioOff);
	}
	
	void OnDestroy () {
		Messenger.RemoveListener("audio:listener:off",AudioOff);
	}
	
	void AudioOff(){
		AudioListener[] audio = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		foreach (AudioListener aud in audio){
			aud.enabled = false;
		}
	}
}
