/*
 * Swings the object back and forth about the world up axis. It reverses and pauses for half a
 * second each time the summed angle passes rotationLimit, and an OffSwitch can freeze it.
 */
using UnityEngine;

public class MetranomeOnY : CUMonoBehaviour {
	public float rotationSpeed;
	public int sign;
	public float rotation;
	public float rotationLimit = 45.0f;
	
	public OffSwitch offswitch;
	private Timer pause;
	
	// Use this for initialization
	void Start () {
		sign = 1;
		// The limit is set in degrees and converted to radians once, so 45 becomes about 0.785.
		rotationLimit = rotationLimit * Mathf.PI/180;
	}
	
	// Update is called once per frame
	public override void CentralUpdate (float dt) {
		if(offswitch != null && offswitch.OFF)
			return;
		
		if(pause.isRunning && !pause.RunEnd(dt)){
			return;
		}
		rotation += rotationSpeed * dt*sign;
		transform.RotateAround(Vector3.up, rotationSpeed*dt*sign);
		// Multiplying by sign tests +limit on the forward swing and -limit on the return.
		if(rotation*sign > rotationLimit){
			sign*=-1;
			pause.Countdown(0.5f);
		}
	}
}
