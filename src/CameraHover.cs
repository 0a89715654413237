/*
 * Makes the object hover near its start by feeding a PatrolScript random waypoints within ±scale/2
 * of home. After a one-second hold the patrol is reset; whenever its pause runs with percent below
 * .5, the endpoints are moved and the patrol restarts with its pause ended.
 */
using UnityEngine;

public class CameraHover : CUMonoBehaviour {
	public PatrolScript	patrol;
	Transform myTransform;
	public Transform current;
	public Transform target;
	Vector3 home;
	Vector3 random;
	bool reset;
	public Vector3 scale;
	Timer start;
	// Use this for initialization
	void Start () {
		myTransform = transform;
		home = myTransform.position;
		random = new Vector3((.5f - Random.value) * scale.x, (.5f - Random.value) * scale.y, (.5f - Random.value) * scale.z);
		start.Countdown(1f);
		patrol.manualOff = true;
	}
	
	public void SetPatrols(Transform[] patrols) {
		// With fewer than two patrols, current and target are left unchanged.
		if (patrols.Length > 1) {
			current = patrols[0];
			target = patrols[1];
		}
	}
	
	// Update is called once per frame
    public override void CentralUpdate(float dt) {
		start.RunEnd(dt);
		if (!start.isRunning && !reset) {
			patrol.manualOff = false;
			patrol.Reset(myTransform);
			reset = true;
		}
		if (patrol.pause.isRunning && patrol.pause.GetPercent() < .5f) {
			random = new Vector3((.5f - Random.value) * scale.x, (.5f - Random.value) * scale.y, (.5f - Random.value) * scale.z);
			ReTarget(home + random);
		}
	}
	
	void ReTarget(Vector3 newTarget) {
		current.position = myTransform.position;
		target.position = newTarget;
		patrol.Reset(myTransform);
		patrol.pause.End();
	}
}
