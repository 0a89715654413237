/*
 * Plays menu sounds through static methods, using sources copied from the scene instance in Start.
 * Tap and activate are skipped while blockMe runs, which is for one second after Start and 0.1 s
 * after a fail sound; a fail sound also stops both.
 */
using UnityEngine;

public class MenuAudio : MonoBehaviour
{
	public AudioSource tap;
	public AudioSource activate;
	public AudioSource fail;
	
	static AudioSource tapMe;
	static AudioSource activateMe;
	static AudioSource failMe;
	
	public static Timer blockMe;
      
	void Start () 
	{	tapMe = tap;
		activateMe = activate;
		failMe = fail;
		
		blockMe.Countdown(1.0f);
	}
	
	public static void PlayTap()
	{	if(blockMe.isRunning)
			return;
			
		tapMe.Play();
	}
	
	public static void PlayActivate()
	{	if(blockMe.isRunning)
			return;
		
		activateMe.Play();
	}
	
	public static void PlayFail()
	{	activateMe.Stop();
		tapMe.Stop();
		
		failMe.Play();
		blockMe.Countdown(0.1f);
	}

	void Update () 
	{	if(blockMe.isRunning)
			blockMe.RunEnd(Time.deltaTime);
	}
}
