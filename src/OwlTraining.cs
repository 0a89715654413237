/*
 * Controls a patrolling owl. After a 4 second pause it shows or hides the pause UI by player
 * state. Then, while its patrol is paused, it checks every 0.3 seconds whether it is off screen
 * and sends it back toward the player. MenuTutorial parks it under a menu node and halts all of
 * this until MenuTutorialEnd restores the saved parent and local position.
 */
using UnityEngine;

public class OwlTraining : CUMonoBehaviour
{
	public PatrolScript patrol;
	Transform myTransform;
	
	
	public GameObject[]	tutorials;
	public AudioBasket owlNoise;
	
	
	Timer checkOnScreen;
	private bool start = false;
	private Timer initialPause;
	
	private bool menuBlock = false;
	
	private Vector3 backToHere;
	private Transform backToParent;
	
	public Animation owlnimation;
	public AnimationClip flap;
	public RandomAnimation pose;
	
	
	void Start ()
	{
		myTransform = transform;
		
		initialPause.Countdown(4.0f);
		
		checkOnScreen.Countdown(0.3f);
	}
	
	//---------------------------------
	// MENU TUTORIALS
	//---------------------------------
	public void MenuTutorial(Transform parentNode)
	{
		// Save Position
		backToHere = myTransform.localPosition;
		backToParent = myTransform.parent;
		
		// Put Node
		myTransform.parent = parentNode;
		myTransform.localPosition = Vector3.zero;
		
		// Disable Patrol
		patrol.manualOff = true;
		patrol.isAwake = false;
		patrol.data.doesPatrol = false;
		menuBlock = true;
		
		// A 60% chance of playing a random pose.
		if(Random.value < 0.6f)
		{
			owlnimation.Play(pose.GetNextRandom());
		}
		
		// Rounding a random value from 0 to 1 picks audio index 0 or 1.
		owlNoise.PlayAudioIndex(Mathf.RoundToInt(Random.Range(0.0f, 1.0f)));
		SharedInfo.effectsMarket.SpawnAtPosition(backToHere, Effect.EffectType.SMOKE_SMALL);
	}
	
	public void MenuTutorialEnd()
	{
		// Reset Position
		myTransform.parent = backToParent;
		myTransform.localPosition = backToHere;
		
		// Enable Patrol
		patrol.manualOff = false;
		patrol.isAwake = true;
		patrol.data.doesPatrol = true;
		menuBlock = false;
		
		owlnimation.Play(flap.name);
		SharedInfo.effectsMarket.SpawnAtPosition(backToHere, Effect.EffectType.SMOKE_SMALL);
	}
	
	
	public override void CentralUpdate(float dt)
	{
		if(menuBlock)
			return;
		
		initialPause.RunEnd(dt);
		if(start == false && initialPause.isRunning == false)
		{
			start = true;
			if(StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START))
			{
				SharedInfo.sharedSettings.uiPause.SetActiveRecursively(false);
			}
			else
			{
				SharedInfo.sharedSettings.uiPause.SetActiveRecursively(true);
			}
		}
		
		if(!start || SharedInfo.cameraScrolling.WaitForCamera())
			return;

		
		bool offScreen = false;
		// offScreen is only evaluated on ticks when checkOnScreen fires, so the resume branches
		// below run only then.
		if(patrol.pause.isRunning && checkOnScreen.isRunning && checkOnScreen.RunReset(dt))
		{
			offScreen = !SharedInfo.cameraFocus.OnScreen(myTransform.position);
		}
	
		// More than 8 units below the player resumes the patrol with direction 1; more than 15
		// above uses -1.
		if(offScreen && patrol.pause.isRunning && myTransform.position.y < SharedInfo.mainPlayer.y - 8)
		{
			patrol.manualOff = false;
			patrol.pause.End();
			patrol.patrolDirection = 1;
				
		}
		else if(offScreen && patrol.pause.isRunning && myTransform.position.y > SharedInfo.mainPlayer.y + 15)
		{
			patrol.manualOff = false;
			patrol.pause.End();
			patrol.patrolDirection = -1;
		}
		else if(!patrol.pause.isRunning)
		{
			// Deactivate All
			for(int i = 0; i < tutorials.Length; i++)
			{
				if(tutorials[i].active)
					tutorials[i].SetActiveRecursively(false);
			}
		}
	}
}
