/*
 * A pressable button made from a Gripable: it counts as pressed when the player grips it while it
 * is not already down. Lock pushes it down and locks the grip. Release pops it back up, showing
 * the ON material, and launches a gripping player upward.
 */
using UnityEngine;

public class MiniGameButton : MonoBehaviour{
	Transform myTransform;
	public bool buttonPressed;
	public Gripable button;
	public Transform effect;
	public Animation buttonAnim;
	public AnimationClip pressAnim;
	public AnimationClip releaseAnim;
	
	public Renderer buttonRender;
	public Material buttonON;
	public Material buttonOFF;
	
	public AudioEffect.AudioEffectType audioON;
	public AudioEffect.AudioEffectType audioOFF;
	
	public Effect.EffectType effectON;
	public Effect.EffectType effectOFF;
	// Use this for initialization
	void Awake (){
		// Cached in Awake so Lock works even when another component calls it from its own Start.
		myTransform = transform;
	}
	
	public void Release(){
		// Guarded so repeated calls do not replay animation, sound and effect.
		if(buttonPressed){
			buttonPressed = false;
			buttonAnim.Play(releaseAnim.name);
			buttonRender.sharedMaterial = buttonON;
			SharedInfo.audioMarket.PlayEffect(myTransform.position, audioOFF);
			SharedInfo.effectsMarket.SpawnAtPosition(effect.position, effectOFF);
			if(button.isGrip){
				SharedInfo.mainPlayerController.GripRelease();
				SharedInfo.mainPlayerController.BoostUp();
			}
		}
	}
	
	public bool CheckPressed(){
		if(button.isGrip && !buttonPressed)
			return true;
		return false;
	}
	
	public void Lock(){
		button.isLocked = true;
		buttonAnim.Play(pressAnim.name);
		buttonPressed = true;
		buttonRender.sharedMaterial = buttonOFF;
		// Sound and effects are skipped while no audio market is registered; the effects market is
		// not checked separately.
		if(SharedInfo.audioMarket != null){
			SharedInfo.audioMarket.PlayEffect(myTransform.position, audioON);
			SharedInfo.effectsMarket.SpawnAtPosition(effect.position, effectON);
		}
	}
	
	public bool isLock(){
		return button.isLocked;
	}
	
	public void Unlock(){
		button.isLocked = false;
	}
}
