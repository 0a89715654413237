/*
 * Base pause menu whose virtual members do nothing; inPauseState reports false unless overridden.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{	
	public virtual void Show(bool show)
	{	
	}
  
	public virtual void CameraOn()
	{ 
	}
	
	public virtual bool inPauseState()
	{	return false;
	}
}
