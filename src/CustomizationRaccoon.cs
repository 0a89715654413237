/*
 * Moves the equipped player model onto a customization stage and back, driven by two messenger
 * events. "customizedOn" with true enables the listed cameras, spawns an effect, sends markSwitch
 * with 1 and hides the pause menu while a game is running. With false it spawns an effect, returns
 * the model to local zero and sends markSwitch with 0. Each of those calls sets a cleanup flag
 * that Update acts on once myTransition reports done, and "customized" refreshes the cached
 * transform and spawns an effect in front of it.
 */
using UnityEngine;

public class CustomizationRaccoon : MonoBehaviour
{
	public CustomizationInterface myInterface;
	public MarkFlight myTransition;
	Transform playerTransform;
	
	public Camera[] myCameras;
	bool cleanup;
	bool isOn;

	void Start()
	{
		playerTransform = SharedInfo.sharedSettings.customization.equip.transform;
		
		Messenger<int>.AddListener("customized",Customized);
		Messenger<bool>.AddListener("customizedOn",CustomizedOn);
	}

	void OnDisable()
	{
		Messenger<int>.RemoveListener("customized",Customized);
		Messenger<bool>.RemoveListener("customizedOn",CustomizedOn);
	}

	void Update()
	{
		// While the transition runs and customization is on, the model is pinned to the stage
		// every frame.
		if(!myTransition.isDone && isOn)
		{
			playerTransform.position = myInterface.stage.position;	
		}
		else
		if(cleanup && myTransition.isDone)
		{
			Debug.Log("cleanUp");
			cleanup = false;				
			// When customization is off, the cameras are switched off only after the transition
			// has finished.
			if(!isOn)
			{
				playerTransform.localPosition = Vector3.zero;	
				CleanUp();
			}
			else
			{	
				playerTransform.position = myInterface.stage.position;	
			}
		}
	}

	public void Customized(int idx)
	{
		playerTransform = SharedInfo.sharedSettings.customization.equip.transform;

		if(SharedInfo.effectsMarket != null)
		{
			SharedInfo.effectsMarket.SpawnAtPosition(playerTransform.position + new Vector3(0,0,7),Effect.EffectType.DEATH);		
		}	
	}
	
	public void CleanUp()
	{
		foreach(Camera camera in myCameras)
		{
			camera.enabled = false;
		}
	}
	
	public void CustomizedOn(bool isOnIn)
	{	
		isOn = isOnIn;
		if(isOn)	
		{				
			foreach(Camera camera in myCameras)
			{
				camera.enabled = true;
			}	
			SharedInfo.effectsMarket.SpawnAtPosition(SharedInfo.mainPlayer,Effect.EffectType.DEATH);		
			Messenger<int,MarkSet.MarkLayer>.Invoke("markSwitch",1,MarkSet.MarkLayer.BLUE);
			
			if(SharedInfo.levelSettings.gameOn)
			{
				SharedInfo.sharedSettings.ShowPauseMenu(false);
			}
		}
		else
		{
			SharedInfo.effectsMarket.SpawnAtPosition(playerTransform.position + new Vector3(0,0,7),Effect.EffectType.DEATH);		
			playerTransform.localPosition = Vector3.zero;
			Messenger<int,MarkSet.MarkLayer>.Invoke("markSwitch",0,MarkSet.MarkLayer.BLUE);
		}				
		cleanup = true;
	}	
}
