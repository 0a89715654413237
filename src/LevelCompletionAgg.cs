using UnityEngine;

public class LevelCompletionAgg : MonoBehaviour 
{	
	public TextMesh starText;
	public int[] levels;

	void Start ()
	{
		float total = 0;	
		int counter = 0;		
		
		foreach(int level in levels)
		{
			total += StatisticTracker.LevelCompletionGrade(level);
			if(StatisticTracker.player.IsLevelUnlock(StatisticTracker.GetLevelScene(level)))
			{
				counter ++;
			}
		}
		
		// Grades are summed over all listed levels, scaled by 5/3 and divided by the number of
		// unlocked levels, at least one. Grades 3 and 3 with two levels unlocked give 5 stars.
		total *= (5.0f/3.0f)/Mathf.Max(counter, 1);		
		starText.text = StatisticTracker.StarIntToString(Mathf.FloorToInt(total));	
	}
}
