/*
 * Ratio of screen height to 960 pixels; for example, a height of 480 gives 0.5.
 */
using UnityEngine;

public class ScaleDown{
	
	public ScaleDown(){}
	
	public static float GUITex(){
		return (Screen.height/(float)960);
	}
}
