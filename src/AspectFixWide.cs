/*
 * Widens this camera by 15% in field of view and 20% in orthographic size if the screen is over 5%
 * narrower than its target; Update retries Start until the main camera exists.
 */
using UnityEngine;

public class AspectFixWide : MonoBehaviour {
	Camera myCamera;
	float goalResolution;
	bool didCheck;
	// Use this for initialization
	void Start () {
		myCamera = camera;
		if (myCamera == null || SharedInfo.mainCamera == null)
			return;
		// For a full-screen rect the goal is 640/960 ≈ 0.667, so aspects below about 0.633 trigger
		// the fix.
		goalResolution = 640f * myCamera.rect.width / 960f / myCamera.rect.height;
		Debug.Log ("AspectFixWide Check " + name + " " + SharedInfo.mainCamera.aspect + " shouldbe " + goalResolution);
		if (SharedInfo.mainCamera != null && SharedInfo.mainCamera.aspect < goalResolution * 0.95f) {
			Debug.Log ("AspectFixWide Fix " + name);
			myCamera.fieldOfView *= 1.15f;
			myCamera.orthographicSize *= 1.2f;
		}
			
		didCheck = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (!didCheck) {
			if (myCamera == null)
				didCheck = true;
			Start ();
		}
	}
}
