/*
 * Holds a particle emitter reference; its Awake is empty, so the component takes no action on its
 * own.
 */
using UnityEngine;

public class QualityControlParticle : MonoBehaviour {
	public ParticleEmitter emitter;
	
	void Awake() 
	{
	}
}
