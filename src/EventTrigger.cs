/*
 * Spawns triggerEvent at this object's position each time a collider tagged collideTag enters the
 * trigger. SpawnInSpace then decides whether a repeat actually runs.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
	
	
	public RomperEvent triggerEvent;
	
	private Transform myTransform;
	
	public string collideTag;
	//	--------------------------------------------------------------------------------
	// 	Default
	//	--------------------------------------------------------------------------------
	void Start ()
	{
		myTransform = transform;
	}	
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(collideTag))
		{
			triggerEvent.SpawnInSpace(myTransform.position);
		}
	}
}
