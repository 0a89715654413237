/*
 * Pairs a quality level with a game object; its Awake is empty, so the component does nothing by
 * itself.
 */
using UnityEngine;

public class QualityControl : MonoBehaviour {
	public QualityStatus.iPhoneQuality iphoneQuality;
	public GameObject myObject;
	
	void Awake() 
	{
	}
}
