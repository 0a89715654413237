/*
 * Plays an Animation component's clips one after another: all of its clips in enumeration order,
 * or the manualClips list when runInManual is set. A looping clip never stops by itself, so
 * loopTimer counts loopWait seconds and then moves on. Each frame anchorMotion is also snapped to
 * anchor's position.
 */
using UnityEngine;

public class AnimationTest : MonoBehaviour {

	public Animation anim;
	public AnimationClip[] manualClips;
	public bool runInManual;
	string[] clips;
	bool[] loop;
	int clipIdx;
	
	public float loopWait;
	Timer loopTimer;
	
	public Transform anchorMotion;
	public Transform anchor;
	
	// Use this for initialization
	void Start () {
		clipIdx = 0;
		clips = new string[anim.GetClipCount()];
		loop = new bool[anim.GetClipCount()];
		foreach (AnimationState state in anim) {
			clips[clipIdx] = state.name;
			loop[clipIdx] = state.wrapMode == WrapMode.Loop;
			clipIdx++;
		}
		clipIdx = 0;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (!anim.isPlaying || (loopTimer.isRunning && loopTimer.RunEnd(Time.deltaTime))) {
			if (runInManual) {
				anim.Play(manualClips[clipIdx].name);
				if (manualClips[clipIdx].wrapMode == WrapMode.Loop) {
					loopTimer.Countdown(loopWait);
				}
				// The index wraps after the last clip, so with 3 clips it runs 0, 1, 2, 0.
				clipIdx = (clipIdx + 1)%manualClips.Length;
			} else {
				Play(clipIdx);
				clipIdx = (clipIdx + 1)%clips.Length;
			}
		}
		
		anchorMotion.position = anchor.position;
	}
	
	void Play(int idx) {
		anim.Play(clips[idx]);
		if (loop[idx]) {
			loopTimer.Countdown(loopWait);
		}
	}
}
