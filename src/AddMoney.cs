/*
 * UI action that deposits 1000 into the virtual bank each time it is activated.
 */
using UnityEngine;

public class AddMoney : UserInterfaceUtility
{
	public override void Activated (int idx)
	{
		VirtualBank.Deposit(1000);
		VirtualBank.BroadCast();
	}
}
