/*
 * Pairs a clip with an Animation component and plays that clip by name, either at once or with a
 * crossfade.
 */
using UnityEngine;

[System.Serializable]
public class TriggerAnimation
{
	public AnimationClip clip;
	public Animation animation;
	
	public void CrossFade ()
	{
		animation.CrossFade (clip.name);
	}
	
	public void Play ()
	{
		animation.Play (clip.name);
	}
}
