/*
 * Shows or hides the pause menu by toggling rootObject and its children. CameraOn hides the
 * children but keeps rootObject active, which inPauseState then reports as paused.
 */
using UnityEngine;

public class PauseMenuBasic : PauseMenu
{
	public GameObject rootObject;

	public override void Show(bool show)
	{	Debug.Log("ShowPauseMenu");
		rootObject.SetActiveRecursively(show);
	}

    public override void CameraOn()
	{	Debug.Log("CameraOn");
		rootObject.SetActiveRecursively(false);
		rootObject.active = true;
	}
	
	public override bool inPauseState()
	{	Debug.Log("inPauseState");
		return rootObject.active;
	}
}
