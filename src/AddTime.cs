/*
 * Rewards the player for entering this trigger by subtracting timeReduction from the shared
 * elapsed time. It then plays a sound and spawns an effect at this spot, and switches off any
 * linked breakable or reactivatable object.
 */
using UnityEngine;

public class AddTime : MonoBehaviour {
	Transform myTransform;
	public float timeReduction;
	public FallingBreakable breakable;
	public ReActivateMe activateMe;
	public Effect.EffectType effect;
	public AudioEffect.AudioEffectType audioEffect;
	// Use this for initialization
	void Start () {
		myTransform = transform;
	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			// Lowering elapsed hands time back to any countdown built on it; a negative
			// timeReduction would cost time instead.
			StatisticTracker.elapsed -= timeReduction;
			SharedInfo.audioMarket.PlayEffect(myTransform.position, audioEffect);
			SharedInfo.effectsMarket.SpawnAtPosition(myTransform.position, effect);
			if(breakable != null){
				breakable.TurnOff();
			}
			if(activateMe != null){
				activateMe.DeActivate();
			}
		}
	}
}
