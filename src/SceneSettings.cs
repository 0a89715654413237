/*
 * Copies the current ambient light from the render settings into ambient when SaveSettings is
 * called.
 */
using UnityEngine;

public class SceneSettings : MonoBehaviour 
{	
	public Color ambient;
	
	public void SaveSettings()
	{
		ambient = RenderSettings.ambientLight;			
	}
}
