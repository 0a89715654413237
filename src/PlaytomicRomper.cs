using UnityEngine;

public class PlaytomicRomper:MonoBehaviour
{
	void Start()
	{
		// Routes every two-string "metric" message to Metric.
		Messenger<string,string>.AddListener("metric",Metric);
	}
	
	void OnDisable()
	{
		// Unsubscribes so disabled components stop logging metrics.
		Messenger<string,string>.RemoveListener("metric",Metric);
	}
	
	void Metric(string customName,string groupName)
	{
		// Passes both strings unchanged to Playtomic's custom metric logging.
		Playtomic.Log.CustomMetric(customName,groupName);
	}
}
