/*
 * Ticks while its RomperEvent's life timer runs and counts updates in which the screen is touched.
 * Once the count passes autoLoadSkipThreshold, it starts loading autoLoadScene and ends the event
 * early; if the timer ends on its own, it loads then instead. Load also invokes initGameCenter.
 */
using UnityEngine;

public class AutoLoad : CUMonoBehaviour
{
	
	private Transform myTransform;
	
	public RomperEvent myEvent;
	
	private bool running;

	public int autoLoadScene;

	public int autoLoadSkip;

	public int autoLoadSkipThreshold = 2;

	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
	}	

	public override void WakeUp()
	{
		isAwake = myEvent.life.isRunning;
	}

	public void Load()
	{
		LoadingFader.GetFader().LoadStart(autoLoadScene);
		
		Messenger.Invoke("initGameCenter");
	}

	public override void CentralUpdate(float dt)
	{
		if (myEvent.life.isRunning)
		{
			if (!running) 
			{
				running = true;
			}
			
			if (SharedInfo.interaction.touchCount > 0)
			{
				// This counts updates, not taps, so a held touch adds one per update. With the
				// default threshold of 2, the third touched update loads.
				autoLoadSkip ++;
			}

			if (autoLoadSkip > autoLoadSkipThreshold)
			{
				Load();
				
				
				// Clearing running keeps the else branch from calling Load a second time once the
				// timer reads stopped.
				running = false;
				isAwake = false;
				myEvent.life.End();
			}
		}
		else if (running)
		{
			running = false;
			isAwake = false;
			Load();
		}
	}
}
