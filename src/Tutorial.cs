/*
 * Shows the tutorial numbered by the static index while the event runs: enables the tutorial
 * camera, loads the tutorial once, and pauses central updates once when the percent is below .5.
 * When the event ends it disables the camera, ends the tutorial and resets its flags for the next
 * run.
 */
using UnityEngine;

public class Tutorial : CUMonoBehaviour {
	public RomperEvent myEvent;
	public Camera tutorialCamera;
	public MenuTutorial menuTutorial;
	
	
	/// <summary>
	/// Static, so a value set by any caller applies at the next run's LoadTutorial.
	/// </summary>
	public static int index;
	
	bool running;
	bool paused;
	
	void Start () {
	
	}
	
	public override void WakeUp ()
	{
		isAwake = myEvent.life.isRunning;
	}
	
	public override void CentralUpdate (float dt)
	{
		if(myEvent.life.isRunning){
			if(!running){
				
				if(!tutorialCamera.enabled){
					tutorialCamera.enabled = true;
				}
				
				menuTutorial.LoadTutorial(index);
				running = true;
			}
			
			if(!paused && myEvent.life.GetPercent() < .5f){
				paused = true;
				SharedInfo.centralUpdate.Pause();
			}
			
		} else {
			if(running){
				if(tutorialCamera.enabled){
					tutorialCamera.enabled = false;
				}
				menuTutorial.EndTutorial();
				running = false;
				paused = false;
			}
		}
	}
}
