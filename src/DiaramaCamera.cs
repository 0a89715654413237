/*
 * On the first update, copies the main camera's height; then, while the AnalogStick drags, moves
 * vertically at 15 units per second and calls the tint manager's Respawn, resetting a ripe stick.
 */
using UnityEngine;

public class DiaramaCamera : MonoBehaviour {
	
	public AnalogStick stickControl;
	public bool start;
	public float yBottom;
	// Use this for initialization
	void Start () {
		stickControl = (AnalogStick)GetComponent("AnalogStick");
	}
	
	// Update is called once per frame
	void Update () {
		if (!start) {
			Vector3 tmpPosition = transform.position;
			tmpPosition.y = SharedInfo.mainCamera.transform.position.y;
			transform.position = tmpPosition;
			start = true;
		}
		if (stickControl.isDragging) {
			float multiplier = 15f;
			// A downward pull reverses direction only while the object is above yBottom.
			if (stickControl.analogOutput.y < 0) {
				if (transform.position.y > yBottom)
					multiplier *= -1;
			}
			transform.position = transform.position + new Vector3(0f, multiplier * Time.deltaTime, 0f);
			SharedInfo.tintManager.Respawn();
		}
		if (stickControl.isRipe) {
			stickControl.Reset();
		}
	}
}
