/*
 * Plays one of several looping music layers at a time and switches layers only at switchTime
 * boundaries. Awake builds a child AudioSource and AudioFade for each StartLoop and sets
 * switchTime to the shortest clip length. A layer chosen by QueueLoop, NextLoop or QueueProgress
 * waits in queuedLoop until CentralUpdate sees the playing source near the start of a period; Play
 * then cross-fades to it. The static MUTE flag, set through the mute message, keeps every fade
 * silent.
 */
using UnityEngine;

[System.Serializable]
public class StartLoop {
	public float height;
	public AudioClip loop;
	public bool assetBundle;
	public string assetBundleName;
	public AudioSource mySource;
	public GameObject myObject;
	public AudioFade myFade;
	public float volume = 1.0f;
}

public class SoundTrack : CUMonoBehaviour {
	public static bool MUTE;

	public StartLoop[] loops;
	public float progress;
	public float time;
	public float switchTime;
	public int currentLoop = -1;
	int queuedLoop = -1;
	public float fadeInTime = 0.5f;
	int switches;
	float lastTime;
	public bool playOnAwake;

	void Awake() {
		SharedInfo.soundtrack = this;
		// 100 seconds is the ceiling; switchTime is only replaced when some clip is shorter.
		float loopTime = 100;

		for (int i = 0; i < loops.Length; i++) {
			loops[i].myObject = new GameObject("Soundtrack "+i);
			loops[i].myObject.transform.parent = transform;
			loops[i].mySource = loops[i].myObject.AddComponent("AudioSource") as AudioSource;
			loops[i].mySource.playOnAwake = false;
			loops[i].mySource.loop = true;
			loops[i].mySource.clip = loops[i].loop;
			loops[i].mySource.volume = loops[i].volume;
			if (loops[i].loop.length < loopTime) {
				loopTime = loops[i].loop.length;
			}
			loops[i].myFade = loops[i].myObject.AddComponent("AudioFade") as AudioFade;
		}
		if (loops.Length > 0 && loopTime < 100) {
			switchTime = loopTime;
		}
		if (playOnAwake) {
			Play(0);
		}
	}

	void Start() {
		Messenger<bool>.AddListener("audio:music:mute", Mute);
	}

	void OnDestroy() {
		Messenger<bool>.RemoveListener("audio:music:mute", Mute);
	}
	
	public void AssetBundlePrep() {
		foreach (StartLoop loop in loops) {
			if (loop.assetBundle) {
				// A bundled layer keeps its own clip's name in assetBundleName and takes the first
				// layer's clip in its place.
				loop.assetBundleName = loop.loop.name;
				loop.loop = loops[0].loop;
			}
		}
	}
	
	public override void CentralUpdate(float dt) { 
		if (currentLoop < 0 || loops[currentLoop].mySource == null) {
			return;
		}

		if (currentLoop >= 0) {
			time = loops[currentLoop].mySource.time;
		} else {
			lastTime = 2;
		}

		switches = (int)(time/switchTime);

		lastTime = time;
		// Switches inside the first tenth of a period: with switchTime 8 and time 16.5, switches
		// is 2 and the offset 0.5 is under 0.8, so the queued layer starts.
		if (queuedLoop >= 0 && 
		    time - switches * switchTime < switchTime*0.1f) {
			Play(queuedLoop);
		}
	}
	
	void Mute(bool mute) {
		MUTE = mute;
		foreach (StartLoop loop in loops) {
			loop.myFade.Mute(mute);
		}
	}

	public bool UpdateProgress(float progressIn) {
		progress = progressIn;
		return !(ProgressLoop() == currentLoop);
	}
	
	public int ProgressLoop() {
		int loopIdx = 0;
		for (int i = 0; i < loops.Length; i++) {
			// The last layer in array order whose height is below progress wins, so heights 0, 0.3
			// and 0.6 with progress 0.5 give layer 1.
			if (loops[i].height < progress) {
				loopIdx = i;
			}
		}
		return loopIdx;
	}

	public void QueueProgress() {
		QueueLoop(ProgressLoop());
	}
	
	public void QueueLoop(int queueMe) {
		// Ignores the current layer and any index outside 0 to loops.Length - 1.
		if (queueMe == currentLoop || queueMe != Mathf.Clamp(queueMe,0,loops.Length - 1)) {
			return;
		}
		queuedLoop = queueMe;
	}
	
	public void PlayProgression() {
		Play(ProgressLoop());
	}
	
	public void NextLoop() {
		int myLoop = Mathf.Clamp(currentLoop + 1, 0, loops.Length - 1);
		QueueLoop(myLoop);
	}

	public void Play(int playMe) {
		if (currentLoop >= 0) {
			time = loops[currentLoop].mySource.time;
			loops[currentLoop].myFade.FadeOut(fadeInTime);
		}
		loops[playMe].myFade.FadeIn(fadeInTime);
		currentLoop = playMe;
		queuedLoop = -1;
	}
	
	/// <summary>
	/// Returns the current layer's source, or null before any Play.
	/// </summary>
	public AudioSource StopAndTakeOver() {
		if (currentLoop == -1) {
			return null;
		} else {
			return loops[currentLoop].mySource;
		}
	}
	
	public AudioClip PlayingClip() {
		return loops[currentLoop].mySource.clip;
	}
}
