/*
 * Shows one level's star text, rounding its completion grade down before it is turned into a
 * string.
 */
using UnityEngine;

public class LevelCompletion : MonoBehaviour 
{	
	public TextMesh starText;
	public int level;

	void Start ()
	{
		starText.text = StatisticTracker.StarIntToString(Mathf.FloorToInt(StatisticTracker.LevelCompletionGrade(level)));		
	}
}
