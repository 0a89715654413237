/*
 * Spins the object about its local X axis at rotationSpeed per second, and goes to sleep whenever
 * its off switch reads OFF.
 */
using UnityEngine;

public class RotateOnXLocal : CUMonoBehaviour
{	
	public float rotationSpeed;
	
	public OffSwitch offswitch;

	void Start ()
	{
		
	}
	
	public override void WakeUp()
	{			
		isAwake = offswitch == null || offswitch.OFF == false;
	}

	public override void CentralUpdate(float dt)
	{
		if(offswitch != null && offswitch.OFF == true)
		{
			isAwake = false;
			return;
		}			
		
		transform.RotateAroundLocal(Vector3.left, -rotationSpeed*dt);
	}
}
