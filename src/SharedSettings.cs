/*
 * Scene component that holds shared UI, player and manager references and publishes itself as
 * SharedInfo.sharedSettings on Awake. While it is alive it listens for the showPauseMenu event
 * from Messenger<bool>, and it drives menu visibility, the pause slider and player animation
 * speed.
 */
using UnityEngine;

public class SharedSettings : MonoBehaviour {

	public Customization player;
	public GameObject uiRoot;
	public GameObject uiHide;
	public GameObject uiPause;
	public PauseSlider pauseSlider;
	public CharacterAnimation playerAnimation;
	public CharacterAudio playerAudio;

	public string pausedAnimState;

	public VirtualProductManager sharedProductMgr;
	
	//actionUI
	public RewardsManager rewards;
	public PreloadEffects preload;
	
	public Customization customization;
	public UserInterfaceItem customizationTrigger;

	public GameObject virtualEconCamera;

	public AssetBundleWait levelLoadWait;
	
	public static void ManualWake(){
		// Finds an active instance in the scene; the result is null when none exists.
		SharedInfo.sharedSettings = FindObjectOfType(typeof(SharedSettings)) as SharedSettings;
	}

	void Awake()
	{
		SharedInfo.sharedSettings = this;
		
		Messenger<bool>.AddListener("showPauseMenu", ShowPauseMenu);
	}
	
	void OnDestroy()
	{
		// Removing the listener here keeps the static Messenger table from calling a destroyed
		// component.
		Messenger<bool>.RemoveListener("showPauseMenu", ShowPauseMenu);
	}
	
	
	public void RestartSharedPlayer(){
		SharedInfo.stickControl.isAwake = true;
		SharedInfo.mainPlayerController.SetIsAwake();
		SharedInfo.mainPlayerController.GripRelease();
		SharedInfo.mainPlayerController.Hide(SharedInfo.mainPlayerController.hideSpot);		
		SharedInfo.cameraScrolling.DeathPause();	
	}

	public void SetMenuVisisbilty(bool gameOn){
		if (SharedInfo.sharedSettings.uiRoot != null){
			SharedInfo.sharedSettings.uiRoot.SetActiveRecursively(gameOn);
			// uiHide is switched off after uiRoot, so it stays hidden even if it is a child of
			// uiRoot.
			SharedInfo.sharedSettings.uiHide.SetActiveRecursively(false);
			StatisticTracker.complete.HideAll();
		}

		if (gameOn)
		{
			preload.Restart();	
			sharedProductMgr.MeFirst();
            StatisticTracker.display.CheckLevelType();
		}

		virtualEconCamera.active = false;


	}
	
	public void ShowPauseMenu(bool show){
	
		// Pause requests are ignored unless a game is running.
		if (SharedInfo.levelSettings.gameOn){
			pauseSlider.Show(show);	
		}
		
	}
	
	public void PauseAnimation(){
			foreach(AnimationState animationState in playerAnimation.anim) {
                // Speed 0 freezes every animation state in place; UnPauseAnimation sets speed 1,
                // not any earlier speed.
                animationState.speed = 0;
            }	
			
	}
	
	public void UnPauseAnimation(){
		foreach(AnimationState animationState in playerAnimation.anim) {
               animationState.speed = 1;
         }
	}


	
	
}
