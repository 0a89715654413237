/*
 * On start, hands the VirtualStore set in the inspector to the shared virtual product manager.
 */
using UnityEngine;

public class VirtualProductSetup : MonoBehaviour {
	void Start()
	{
		SharedInfo.virtualProductManager.store = store;
	}
    public VirtualStore store;
}
