/*
 * In revisited levels, stops the tutorial event from playing on awake and ends its life at Start.
 */
using UnityEngine;

public class TutorialRevisit : MonoBehaviour {
	public RomperEvent myEvent;
	// Use this for initialization
	void Start () {
		if(StatisticTracker.levelType == StatisticTracker.LevelType.REVISIT){
			myEvent.playOnAwake = false;
			myEvent.life.End();
		}
	}
}
