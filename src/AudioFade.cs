/*
 * Fades the AudioSource on this object in or out over a given time, using the Timer fade in Update
 * and scaling towards the volume the source had at Awake. A fade-out stops the source at the end,
 * and after AutoDesctruct it also destroys the object.
 */
using UnityEngine;

public class AudioFade : MonoBehaviour {
	AudioSource mySource;
	bool autoDestruct;
	float myGoalVolume;
	bool state;
	Timer fade;

	void Awake() {
		mySource = GetComponent<AudioSource>();
		myGoalVolume = mySource.volume;
	}
	
	public void AutoDesctruct(float seconds) {
		autoDestruct = true;
		FadeOut(seconds);
	}

	public void FadeOut(float seconds) {
		fade.Countdown(seconds);
		state = false;
	}

	public void FadeIn(float seconds) {
		fade.Countdown(seconds);
		mySource.Play();
		mySource.volume = 0; 
		state = true;
	} 
	
	public void Mute(bool mute) {
		if (mute && state) {
			mySource.volume = 0;
		} else if (state) {
			mySource.volume = myGoalVolume;
		}
	}

	void Update() {
		if (fade.isRunning) {
			if (fade.RunEnd(Time.deltaTime) && !state) {
				mySource.Stop();
				if (autoDestruct) {
					DestroyImmediate(mySource.gameObject);
					return;
				}
			}
			// A fade-in inverts the timer value so that the volume rises instead of falling.
			float vol = fade.current;
			if (state) {
				vol = 1 - vol;
			}
			// Muted music stays silent while it fades.
			mySource.volume = SoundTrack.MUTE ? 0 : vol * myGoalVolume;
		}
	}
}
