/*
 * Responds once, on the first entry of a collider tagged Player: it crossfades the animation,
 * spawns the effect and event at this object's position, and plays the audio, skipping any unset
 * ones.
 */
using UnityEngine;

public class BackgroundTrigger : CUMonoBehaviour
{
	private Transform myTransform;
	
	public Animation anim;
	public AnimationClip clip;

	public AudioEffect audioFX;
	public Effect effect;
	public RomperEvent romperEvent;

	private bool didStart = false;

	void Start()
	{
		myTransform = base.transform;
	}

	void OnTriggerEnter ( Collider other )
	{
		if ( !didStart && other.CompareTag( "Player" ) )
		{
			if ( anim != null && clip != null )
			{
				anim.CrossFade( clip.name );
			}

			if ( effect != null ) { effect.SpawnInSpace( myTransform.position ); }

			if ( romperEvent != null ) { romperEvent.SpawnInSpace( myTransform.position ); }

			if ( audioFX != null ) { audioFX.PlayEffect( 1f ); }

			// Set only after a Player entry, so later entries do nothing.
			didStart = true;
		}
	}
}
