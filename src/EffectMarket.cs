/*
 * Pools every Effect in the scene. SpawnAtPosition hands out the first sleeping effect of the
 * requested type. PreLoadAll wakes every effect at a point near the camera, and the next
 * CheckPreLoad kills them all. Both calls reset camera shake, tint and time scale.
 */
using UnityEngine;

public class EffectMarket : MonoBehaviour
{
	public Effect[] allEffects;
	
	void Awake () {
		SharedInfo.effectsMarket = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		allEffects = FindObjectsOfType(typeof(Effect)) as Effect[];

	}
	
	public Effect SpawnAtPosition(Vector3 positionIn, Effect.EffectType typeIn)
	{		
		// MANUAL effects are never handed out by type; null also comes back when every effect of
		// the type is awake.
		if(typeIn == Effect.EffectType.MANUAL)
			return null;
		
		foreach (Effect currentEffect in allEffects) 
		{
			if(!currentEffect.isAwake && currentEffect.type == typeIn){
				currentEffect.SpawnInSpace(positionIn);
				return currentEffect;
			}
		}
		return null;
	}
	
	public bool preload;
	public void CheckPreLoad()
	{
		// Acts only once after each PreLoadAll, because it clears the flag.
		if( preload ){
			//cancels any dying effects sitting on the screen (i.e. hit hurts in paused game).
			foreach (Effect currentEffect in allEffects) 
			{
				currentEffect.KillEffect();
			}
			SharedInfo.cameraScrolling.ClearShake();
			SharedInfo.tintManager.PreLoad();
			SharedInfo.centralUpdate.SetTimeScale(1.0f, name +" CheckPreLoad");
			preload = false;
		}
	}
	
	public void PreLoadAll()
	{
		preload = true;
		foreach (Effect currentEffect in allEffects) 
		{
			// Offsets the preload point 20 units up and 20 units deeper than the camera focus.
			currentEffect.Preload(SharedInfo.cameraFocus.myTransform.position + new Vector3(0,20,20.0f));
		}
		SharedInfo.cameraScrolling.ClearShake();
		SharedInfo.tintManager.PreLoad();
		SharedInfo.centralUpdate.SetTimeScale(1.0f, name +" PreLoadAll");
	}
}
