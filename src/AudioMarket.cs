/*
 * Pools every AudioEffect in the scene and plays them by type. Playing by type skips NONE and
 * types whose timer is running. It then plays the first idle effect of that type and starts that
 * type's timer, which drops repeats until the timer stops; CentralUpdate advances each running
 * timer.
 */
using UnityEngine;


public class AudioMarket : CUMonoBehaviour
{
	public AudioEffect[] allEffects;

	private Timer[] effectCooldown;

	
	void Start() 
	{
		allEffects = FindObjectsOfType(typeof(AudioEffect)) as AudioEffect[];

		// One timer per enum value, indexed by the type cast to int.
		effectCooldown = new Timer[(int)AudioEffect.AudioEffectType.NUM_TYPES];

		SharedInfo.audioMarket = this;
	}
	
	
	public override void CentralUpdate(float dt)
	{
		for(int cnt = 0; cnt < (int)AudioEffect.AudioEffectType.NUM_TYPES; cnt++) 
		{
			if(effectCooldown[cnt].isRunning) 
			{
				effectCooldown[cnt].RunEnd(dt);
			}
		}
	}


	public void PlayEffect(Vector3 spaceIn, AudioEffect clip)
	{
		PlayEffect(spaceIn, clip, 1.0f);
	}


	public void PlayEffect(Vector3 spaceIn, AudioEffect clip, float pitch)
	{
		clip.myTransform.position = spaceIn;
		clip.PlayEffect(pitch);
	}

	public void PlayEffect(Vector3 spawn, AudioEffect.AudioEffectType effect)
	{
		PlayEffect(spawn, effect, 1.0f);
	}

	public void PlayEffect(Vector3 spawn, AudioEffect.AudioEffectType type, float pitch)
	{
		if(type == AudioEffect.AudioEffectType.NONE) return;
		if(effectCooldown[(int)type].isRunning) return;
		
		foreach(AudioEffect ae in allEffects) 
		{
			// If every matching effect is still awake, nothing plays and no timer starts.
			if(!ae.isAwake && ae.type == type)
			{
				ae.myTransform.position = spawn;
				ae.PlayEffect(pitch);
				
				effectCooldown[(int)type].Countdown(0.2f);
				return;
			}
		}
		
	}
}
