/*
 * Turns the object about the X axis in a lopsided cycle, tracking the phase in currentRotation
 * from -π/4 and wrapping it by π.
 */
using UnityEngine;

public class RotateQuick180 : CUMonoBehaviour
{	
	public float rotationSpeed;
	Transform myTransform;
	public OffSwitch offswitch;
	float currentRotation;
	float sideScale = 2;

	void Start ()
	{
		myTransform = transform;
		currentRotation = -Mathf.PI/4;
	}
	
	public override void WakeUp()
	{			
		isAwake = offswitch == null || offswitch.OFF == false;
	}

	public override void CentralUpdate(float dt)
	{
		if(offswitch == null)
		{
			offswitch = SharedInfo.verticalGating.GetGateOffSwitch(myTransform.position.y);
		}
		
		if(offswitch != null && offswitch.OFF == true)
		{
			isAwake = false;
			return;
		}
		
		// Below π/2 the phase advances three times as fast; with rotationSpeed 1 and dt 0.1 a step
		// adds 0.3 there and 0.1 above it.
		if(currentRotation < Mathf.PI/2)
		{
			sideScale = 3f;
		}
		else
		{
			sideScale = 1f;
		}
		
		currentRotation += rotationSpeed*dt*sideScale;
		
		if(currentRotation > Mathf.PI)
		{
			currentRotation -= Mathf.PI;
		}
		
		transform.RotateAround(Vector3.right, -rotationSpeed*dt*sideScale);
	}
}
