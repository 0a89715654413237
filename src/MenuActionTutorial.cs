/*
 * Resumes the central update loop whenever the tutorial dialog is answered, whatever the result.
 */
using UnityEngine;

public class MenuActionTutorial : MenuAction 
{	
	public override void Action(bool result)
	{			
		SharedInfo.centralUpdate.UnPause();
	}
}
