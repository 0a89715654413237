/*
 * Reports the brokerable as on unless its off switch is OFF; the switch is its own OffSwitch
 * component or, looked up lazily, the vertical gate at its height, and with neither it always
 * reports on.
 */
using UnityEngine;

public class BrokerableVG : Brokerable {
	public OffSwitch offswitch;
	public bool blockOffSwitch;
	void Start () {
		offswitch = GetComponent("OffSwitch") as OffSwitch;	
	}
	
	public override bool IsOn ()
	{
		if(offswitch == null){
			
			if(blockOffSwitch || SharedInfo.verticalGating == null){
				return true;
			}
			
			offswitch = SharedInfo.verticalGating.GetGateOffSwitch(transform.position.y);
			if(offswitch == null){
				blockOffSwitch = true;
				return true;
			}
		}
		return !offswitch.OFF;
	}
}
