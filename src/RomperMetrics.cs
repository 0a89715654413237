using UnityEngine;

public class RomperMetrics : MonoBehaviour 
{	
	void Start () 
	{
		// Subscribed from Start until the object is disabled.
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
