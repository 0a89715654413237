/*
 * A UI button that flips a global mute flag, swaps the button material, and pauses and silences
 * all audio through AudioListener.
 */
using UnityEngine;

public class MuteAll : MonoBehaviour, UserInterfaceListener {
	public Renderer button;
	public Material matON;
	public Material matOFF;
	
	public static bool MUTE;
	
	// Use this for initialization
	void Start () {
		UserInterfaceItem.ListenToSelf (gameObject,this);;
	}
	
	public void Activated(int idx){
		// MUTE is static, so every MuteAll button flips the same shared state.
		MUTE = !MUTE;		
		if (MUTE) button.sharedMaterial = matON;
		else button.sharedMaterial = matOFF;
		AudioListener.pause = MUTE;	
		if (MUTE)
			AudioListener.volume = 0.0f;
		else
			AudioListener.volume = 1.0f;
	}
	
	public void Selected(int idx){
	}
	
	public bool isBlockable()
	{return false;}		
}
