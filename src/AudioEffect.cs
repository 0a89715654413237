/*
 * Uses one AudioSource as a reusable sound slot of a set type. PlayEffect marks it awake, then
 * plays the clip. CentralUpdate clears isAwake once the source stops, so the pool can hand the
 * slot out again.
 */
using UnityEngine;


public class AudioEffect : CUMonoBehaviour
{
	public AudioSource mySource;
	public Transform myTransform;
	
	public enum AudioEffectType
	{
		NONE,
		SPLODE,
		WOOD_BREAK,
		WOOD_HIT,
		ROBOT_DAMAGE,
		COLLECT,
		CANNON,
		PISTON,
		GATE,
		SMOKE,
		CANNON_VOICE,
		THUD,
		CLOCK,
		NUM_TYPES
	}
	public AudioEffectType type = AudioEffectType.NONE;


	void Start() 
	{
		myTransform = transform;
	}
	
	
	public override void WakeUp()
	{}
	
	
	public override void CentralUpdate(float dt)
	{
		if(myTransform == null) myTransform = transform;
		
		if(!mySource.isPlaying) 
		{
			isAwake = false;
			return;
		}
	}

	public void PlayEffect(Transform spawn, AudioClip clip)
	{
		PlayEffect(spawn, clip, 1.0f);
	}

	public void PlayEffect(Transform spawn, AudioClip clip, float pitch)
	{
		isAwake = true;
		
		myTransform.position = spawn.position;

		mySource.clip = clip;
		mySource.pitch = pitch;
		mySource.Play();
	}


	/// <summary>
	/// Replays whatever clip the source already holds, so the caller must move the object into
	/// place first.
	/// </summary>
	public void PlayEffect(float pitch)
	{
		isAwake = true;
		
		mySource.pitch = pitch;
		mySource.Play();
	}

	public void StopEffect()
	{
		mySource.Stop();
	}
}
