/*
 * Destroys its own game object at start on every platform other than Android.
 */
using UnityEngine;

public class AndroidOnly : MonoBehaviour {

	void Start () {
		if (Application.platform != RuntimePlatform.Android) {
			DestroyObject(gameObject);
		}
	}
}
