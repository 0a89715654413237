using UnityEngine;

public class ZeroPositionOnLoad : MonoBehaviour
{
	
	void OnEnable ()
	{
		// Every loading:end resets direct children to the parent's origin.
		Messenger.AddListener("loading:end", ZeroPositions);
	}
	
	void OnDisable ()
	{
		Messenger.RemoveListener("loading:end", ZeroPositions);
	}
	
	void ZeroPositions()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = Vector3.zero;
		}
	}
}
