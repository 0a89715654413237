/*
 * A sub-effect that spawns another Effect at the parent's position when its trigger time passes;
 * triggered stops repeats until Clear.
 */
using UnityEngine;

[System.Serializable]
public class SubEffectNested : SubEffect {
	public Effect effect;
	public float triggerTime;
	public bool triggered;
	
	public void Trigger(Transform triggerSpace){
		effect.SpawnInSpace(triggerSpace.position);
		triggered = true;
	}
	
	public void Clear(){
		triggered = false;
	}
	
	/// <summary>
	/// Passes the aim both to the child effect's rotation and to its particles' force.
	/// </summary>
	public void SetRotation(Vector3 aim){
		effect.SetEffectRotation(aim);
		effect.SetForceRotation(aim);
	}
	
	public float TriggerTime(){
		return triggerTime;
	}
	
	public bool HasTriggered(){
		return triggered;
	}
}
