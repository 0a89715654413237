/*
 * Keeps this object invisible and untouchable until migration:checked arrives. It then plays the
 * menu sound and enables its renderer and collider.
 */
using UnityEngine;

public class MenuWaitForMigration : MonoBehaviour
{
	public Renderer myRenderer;
	public Collider myCollider;
	public PlayMenuAudio myAudio;
	
	void Awake()
	{	myRenderer.enabled = false;
		myCollider.enabled = false;
		Messenger.AddListener("migration:checked", Migration);
	}
	
	void OnDestroy()
	{	Messenger.RemoveListener("migration:checked", Migration);
	}
	
	void Migration()
	{	myAudio.Activated(0);
		myRenderer.enabled = true;
		myCollider.enabled = true;
	}
}
