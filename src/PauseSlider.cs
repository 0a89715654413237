/*
 * Drives the pause menu from a touch control. Selected toggles it only when blockSelect is off,
 * and Activated toggles it only when blockSelect is on. Both are ignored while pause is blocked,
 * while the camera is busy, or within 0.5 s of the last toggle. With loadMenu set, a toggle loads
 * the menu scene instead of pausing, and the icons swap to match. CentralUpdate closes a stale
 * menu shortly after start and forces the menu shut whenever pause becomes blocked. Suspending the
 * app opens the menu.
 */
using UnityEngine;

public class PauseSlider : CUMonoBehaviour, UserInterfaceListener {

	public PauseMenu menu;
	public Dragable slider;
	private Timer hideAtStart = new Timer();
	private Timer bufferSlider= new Timer();

	public bool blockSelect = false;

	public Renderer pauseIcon;
	public Renderer menuIcon;
	public bool loadMenu= false;
	bool showCameraOnHide = false;

	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf(this.gameObject,this);
		// This short timer lets CentralUpdate close a menu left open while the game is not paused.
		hideAtStart.Countdown(0.05f);
		bufferSlider.Countdown(0.5f);
		if(slider != null){
			SharedInfo.onScreenPause = slider;
		}
		if(loadMenu){
			LoadMenu(true);
		}
	}

	public void Activated(int idx){
		if(SharedInfo.centralUpdate.blockPause || SharedInfo.cameraScrolling.WaitForCamera()){return;}
		if(!bufferSlider.isRunning && blockSelect){
			SwitchPauseMenu();
		}
	}
	public void Selected(int idx){
		if(SharedInfo.centralUpdate.blockPause || SharedInfo.cameraScrolling.WaitForCamera()){return;}
		if(!bufferSlider.isRunning && !blockSelect &&!menu.inPauseState()){
			SwitchPauseMenu();
		}
	}

	public bool isBlockable(){
		return true;
	}

	public void LoadMenu(bool should){
		loadMenu = should;
		pauseIcon.enabled = !loadMenu;
		menuIcon.enabled = loadMenu;
	}

	public void TurnOnPauseMenu(){
		menu.Show(true);
	}

	/// <summary>
	/// Hiding only schedules the close 0.3 s later and turns the camera on after it. Showing closes
	/// the menu first and then toggles it through SwitchPauseMenu.
	/// </summary>
	public void Show(bool show){
		if(!show){
			showCameraOnHide = true;
			hideAtStart.Countdown(0.3f);
		}else{
			showCameraOnHide = false;
			menu.Show(false);
			SwitchPauseMenu();
		}
	}

	public void SwitchPauseMenu(){
		Debug.Log("SwitchPauseMenu ");
		if(loadMenu){
			LoadingFader.GetFader().LoadMenu();
		}else{
			bool isOn = !menu.inPauseState();
			menu.Show(isOn);

			// Game pause follows the menu state. BlockDelayBreak keeps the slider's next Activated
			// from ending its drag.
			SharedInfo.centralUpdate.SetPause(isOn);
			if(slider!=null){
				slider.BlockDelayBreak();
			}
			// Re-arming the 0.5 s buffer stops a second toggle from the same gesture.
			bufferSlider.Countdown(0.5f);
			MenuAudio.PlayActivate();
			Messenger<bool,bool>.Invoke("pauseMenu",isOn,blockSelect);
		}
	}

	public override void CentralUpdate(float dt){
		bufferSlider.RunEnd(dt);
		if(hideAtStart.isRunning){
			if(hideAtStart.RunEnd(Time.deltaTime)){
				if(menu==null){
					Debug.Log("menu "+gameObject.name);
				}
				if(!SharedInfo.centralUpdate.IsPaused() && menu.inPauseState()){
					menu.Show(false);
				}
				if(showCameraOnHide){
					menu.CameraOn();
				}
			}
		}
		// A blocked pause wins: an open menu is toggled on every tick while pause is blocked.
		if(SharedInfo.centralUpdate.blockPause && menu.inPauseState()){
			SwitchPauseMenu();
		}
	}

	void OnApplicationPause(bool pause){
		// Suspending the app opens the pause menu only if it is closed, selection toggling is on
		// and this control does not load the menu.
		if(pause &&!blockSelect && !menu.inPauseState() && !loadMenu){
			SwitchPauseMenu();
		}
	}
	void OnApplicationQuit(){
		Messenger.Invoke("quit");
	}
	void OnApplicationFocus(bool focus){
		if(focus){
			Messenger.Invoke("focus");
		}
	}
}
