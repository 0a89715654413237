/*
 * Runs the credits: keeps camera springiness at .1, switches the soundtrack to its next loop once
 * when the event percent is below .2, and loads scene nextScene through the loading fader when the
 * event ends.
 */
using UnityEngine;

public class Credits : CUMonoBehaviour {
	private Transform myTransform;
	public RomperEvent myEvent;
	bool running;
	public int nextScene;
	CameraScrolling scrolling;
	// Use this for initialization
	void Start () {
		myTransform = transform;
		scrolling = SharedInfo.mainCamera.GetComponent<CameraScrolling>();
	}
	
	bool switchSong;
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate (float dt)
	{
		scrolling.springiness = .1f;
		if(myEvent.life.isRunning){
			if(!running){
				running = true;
			}
			// switchSong is never reset, so the song changes only once per instance.
			if(myEvent.life.GetPercent() < .2f && !switchSong){
				SharedInfo.soundtrack.fadeInTime = 2;
				SharedInfo.soundtrack.NextLoop();
				switchSong = true;
			}
		} else {
			if(running){
				running = false;
				isAwake = false;
				LoadingFader.GetFader().LoadStart(nextScene);
			}
		}
	}
}
