/*
 * Shows the end-of-trial panel. Start registers it with StatisticTracker, Hide moves it to (-20,
 * -20, 0), and EndTimeTrial fills in the best time and the next goal, then spawns timeTrailEvent
 * at the given position. With no nextGoal, the goal shown is the credit reward time for
 * StatisticTracker.currentTimeTrial.
 */
using UnityEngine;

public class StatHelperTimeTrails : MonoBehaviour {
	public TextMesh elapsedComplete;
	public TextMesh gateName;

	public TextMesh elapsedBest;
	public TextMesh bestName;

	public TextMesh goal;
	public TextMesh goalName;

	public RomperEvent timeTrailEvent;
	public Transform myTransform;
	// Use this for initialization
	void Start () {
		StatisticTracker.timeTrialsDisplay = this;
		myTransform = transform;
	}

	public void Hide() {
		myTransform.position = new Vector3(-20,-20,0);
	}

	public void EndTimeTrial(int score, int best, string bestFormatted, Vector3 position, GameCenterScore nextGoal) {
		elapsedBest.text = bestFormatted;
		
		if (nextGoal != null) {
			goalName.text = SocialGoals.FormattedName(nextGoal);
			goal.text = nextGoal.formattedValue;
		} else {
			goalName.text = "Credit Reward";
			goal.text = StatisticTracker.FormatTime(SharedInfo.sharedSettings.rewards.timeTrialGoals[StatisticTracker.currentTimeTrial]);
		}

		timeTrailEvent.SpawnInSpace(position);
	}
}
