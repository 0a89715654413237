/*
 * Spawns an effect and a sound at a chosen point, with an optional camera shake, when Trigger is
 * called; DirectAudio plays an assigned clip directly.
 */
using UnityEngine;

public class AnimTriggeredEffect : MonoBehaviour
{
	public Effect.EffectType effect;
	public AudioEffect.AudioEffectType audioEffect;
	public AudioEffect directAudio;
	public Transform spawnHere;
	public bool cameraShake;
	public float shakeTime = 0.5f,shakeMagnitude = 2;

	void Start ()
	{
		// With no spawn point assigned, effects appear at this object's own position.
		if (spawnHere == null) {
			spawnHere = transform;
		}
	}
	
	public void Trigger ()
	{
		SharedInfo.effectsMarket.SpawnAtPosition (spawnHere.position, effect);
		SharedInfo.audioMarket.PlayEffect (spawnHere.position, audioEffect);
		if (cameraShake) {
			SharedInfo.cameraScrolling.ShakeCamera (shakeTime, shakeMagnitude);
		}
	}
	
	public void DirectAudio ()
	{
		if (directAudio != null) {
			directAudio.PlayEffect (1);
		}
	}
}
