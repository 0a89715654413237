/*
 * Loads nextLevel through the fader when the player enters, except in time trials, and records
 * training completion if flagged.
 */
using UnityEngine;

public class EndLevelLoad : MonoBehaviour 
{
	public int nextLevel;
	public bool trainingComplete;

	void Start () 
	{
	
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if (other.CompareTag("Player") && StatisticTracker.levelType != StatisticTracker.LevelType.TIMETRAIL)
		{
			LoadingFader.GetFader().LoadStart(nextLevel);
			if (trainingComplete)
			{
				StatisticTracker.TrainingComplete();
			}
		}
	}
}
