/*
 * Part of an effect that triggers in a space, can be aimed and cleared, and reports its trigger
 * state.
 */
using UnityEngine;

public interface SubEffect
{
	void Trigger(Transform triggerSpace);
	void Clear();
	void SetRotation (Vector3 aim);
	
	float TriggerTime();
	bool HasTriggered();
}
