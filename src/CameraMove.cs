/*
 * Each frame places the object at its start plus random x, y and z offsets of up to 1, 3 and 1.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {
	private Transform myTransform;
	private Vector3 home;
	void Start () {
		myTransform = transform;
		home = myTransform.position;
	}
	
	void Update () {
		myTransform.position = home + new Vector3(Random.value, Random.value * 3f, Random.value);
	}
}
