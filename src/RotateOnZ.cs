/*
 * Spins the object about the Z axis each central update. Without an off switch it asks the
 * vertical gating for the gate switch at its height on every update until one is found, and it
 * sleeps while that switch is OFF.
 */
using UnityEngine;

public class RotateOnZ : CUMonoBehaviour
{	
	public float rotationSpeed;
	Transform myTransform;
	public OffSwitch offswitch;

	void Start ()
	{
		myTransform = transform;		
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
		
		transform.RotateAround(Vector3.forward, -rotationSpeed*dt);
	}
}
