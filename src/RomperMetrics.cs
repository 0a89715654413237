/*
 * Handles "metric" messages that carry a custom name and a group name.
 */
using UnityEngine;

public class RomperMetrics : MonoBehaviour 
{	
	void OnEnable () 
	{
		// Subscribed while the object is enabled.
		Messenger<string,string>.AddListener("metric",Metric);
	}
	
	void OnDisable()
	{
		Messenger<string,string>.RemoveListener("metric",Metric);
	}
	
	void Metric(string customName, string groupName)
	{		
	}
}
