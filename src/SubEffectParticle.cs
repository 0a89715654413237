/*
 * A sub-effect that drives a legacy particle emitter on a GameObject. StartUp finds the emitter
 * and animator, and Trigger turns on emission and emits once. Clear wipes the particles and resets
 * triggered so that the parent Effect can fire the sub-effect again.
 */
using UnityEngine;

[System.Serializable]
public class SubEffectParticle : SubEffect {
	private ParticleEmitter emitter;
	private ParticleAnimator animator;
	public GameObject particleSystem;
	public float triggerTime;
	public bool triggered;
	public float endParticles;
	
	public void StartUp(){
		// Trigger depends on the emitter found here, so StartUp must run first; Effect.StartUp
		// does this for each particle.
		emitter = particleSystem.GetComponent("ParticleEmitter") as ParticleEmitter;
		animator = particleSystem.GetComponent("ParticleAnimator") as ParticleAnimator;
		Clear();
	}
	
	public void Trigger(Transform triggerSpace){
		emitter.emit = true;
		// Records maxEnergy, the emitter's longest particle lifetime.
		endParticles = emitter.maxEnergy;
		emitter.Emit();
		triggered = true;
	}
	
	public void TurnOff(){
		if(emitter != null){
			emitter.ClearParticles();
			emitter.emit = false;
		}
	}
	
	public void EmitOff(){
		if(emitter != null)
			emitter.emit = false;
	}
	
	public void Clear(){
		TurnOff();
		triggered = false;
	}
	
	public void SetRotation(Vector3 aim){
		if(animator != null)
			animator.force = aim * -1;
	}
	
	public float TriggerTime(){
		return triggerTime;
	}
	
	public bool HasTriggered(){
		return triggered;
	}
}
