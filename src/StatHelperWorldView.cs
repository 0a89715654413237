/*
 * Picks the opening world-map camera spot from saved progress, starts the move, then sends a
 * markSwitch message. New players get spot 0 with zoomOut hidden. Unlocking level 9 or completing
 * the game gives spot 2. Otherwise spot 1 is used, with continueCase placed according to whether
 * level 5 or level 4 is unlocked, and left where it is below level 4.
 */
using UnityEngine;

public class StatHelperWorldView : MonoBehaviour {
	public GameObject zoomOut;
	public Transform[ ] cameraSpots;
	public MarkMove moveMe;
	public Transform[ ] continueSpots;
	public Transform continueCase;

	// Use this for initialization
	void Start () {
		if (StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.START)) {
			zoomOut.SetActiveRecursively(false);
			continueCase.position = continueSpots[0].position;
			moveMe.move = cameraSpots[0];
			moveMe.Activated(0);
		} else if (StatisticTracker.player.IsLevelUnlock(9) || StatisticTracker.player.IsPlayerState(StatisticPlayer.PlayerState.COMPLETE) ) {
			continueCase.position = continueSpots[3].position;
			moveMe.move = cameraSpots[2];
			moveMe.Activated(2);
		} else {
			moveMe.move = cameraSpots[1];

			moveMe.Activated(1);

			if (StatisticTracker.player.IsLevelUnlock(5)) {
				continueCase.position = continueSpots[2].position;
			} else if (StatisticTracker.player.IsLevelUnlock(4)) {
				continueCase.position = continueSpots[1].position;
			}
		}

		Messenger<int, MarkSet.MarkLayer>.Invoke("markSwitch", 0, MarkSet.MarkLayer.RED);
	}
}
