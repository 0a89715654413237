/*
 * Toggles the pause menu through the linked PauseSlider when activated.
 */
using UnityEngine;

public class PauseButton : UserInterfaceUtility
{
	public PauseSlider pauseSlider;
	
	public override void Activated( int idx )
	{
		pauseSlider.SwitchPauseMenu();
	}
}
