using UnityEngine;

public class ZeroPositionOnLoad : MonoBehaviour
{
	
	void Start ()
	{
		// Every loadingEnd resets direct children to the parent's origin.
		Messenger.AddListener("loadingEnd", ZeroPositions);
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener("loadingEnd", ZeroPositions);
	}
	
	void ZeroPositions()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = Vector3.zero;
		}
	}
}
