/*
 * Moves the soundtrack on as the player clears gates. Start stores the static instance and starts
 * a stuck timer. If that timer ends before the next gate, Update queues the stuck loop. The static
 * GateComplete calls Unstick on the stored instance, so Start must run first.
 */
using UnityEngine;

public class SoundTrackProgression : MonoBehaviour
{
	
	public SoundTrack mySoundtrack;
	public static SoundTrackProgression _instance;
	Transform myTransform;
	Timer stuckTimer;
	public int stuckTrack;
	public float stuckTime = 30;
	public static bool neverStuck;

	
	// Use this for initialization
	void Start ()
	{
		_instance = this;
		myTransform = transform;
		neverStuck = false;
		stuckTimer.Countdown (stuckTime);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The timer advances by frame time only while a soundtrack is set and neverStuck is false.
		if (mySoundtrack != null && !neverStuck && stuckTimer.isRunning && stuckTimer.RunEnd (Time.deltaTime)) {
			mySoundtrack.QueueLoop (stuckTrack);
		}
	}
	
	public static void GateComplete ()
	{
		_instance.Unstick ();
	}
	
	void Unstick ()
	{
		stuckTimer.Reset ();
		bool newMark = mySoundtrack.UpdateProgress (myTransform.position.y);
		// Progress is queued when the player's height reaches a new mark, or when the stuck loop
		// is playing and must be left.
		if (newMark || mySoundtrack.currentLoop == stuckTrack) {
			mySoundtrack.QueueProgress ();
		}
	}
}
