/*
 * Pairs a Carryable load with its Propeller carrier; no behaviour.
 */
using UnityEngine;

public class CarryCase : MonoBehaviour
{
	public Carryable load;
	public Propeller carrier;
}
