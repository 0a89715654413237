/*
 * Passes this object's activations on to forwardTo as an ACTIVATE action at zero position;
 * selections are ignored.
 */
using UnityEngine;

public class ForwardAction : MonoBehaviour, UserInterfaceListener
{
	public UserInterfaceItem forwardTo;
	
	void Start()
	{
		UserInterfaceItem.ListenToSelf( gameObject, this );
	}
	
	public void Selected(int idx)
	{
		
	}
	
	public void Activated(int idx)
	{
		forwardTo.SendAction( InteractionType.ACTIVATE, Vector3.zero ); 
	}
	
	public bool isBlockable()	{
		return true;
	}
}
