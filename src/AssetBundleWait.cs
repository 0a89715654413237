/*
 * Shows a waiting screen while GenericAssetBundleLoader has a download running or queued.
 * StartBuffer enables myCamera, disables the blockMe colliders and starts a short myBuffer
 * countdown. When the countdown ends, root is shown only if loading is still going on. After that,
 * Update refreshes the queue count and progress bar each frame and hides everything once the
 * loader is idle.
 */
using UnityEngine;

public class AssetBundleWait : MonoBehaviour {

	public TextMesh queue;
	public TextMesh progress;
	public Transform progressBar;
	
	Timer shortBuffer;
	public float myBuffer;
	public bool startOnWake;
	public bool running;
	public GameObject root;

	public Collider[] blockMe;
	public Camera myCamera;

	// Use this for initialization
	void Start () {
		Wait(false);
		if (startOnWake) {
			StartBuffer();
		}
	}
	
	public bool CheckWait() {
		return GenericAssetBundleLoader._instance.Busy() || GenericAssetBundleLoader._instance.QueueCount() > 0;
	}

	public void StartBuffer() {
		if (root == null) return;
		running = true;
		shortBuffer.Countdown(myBuffer);
		if (myCamera != null) {
			myCamera.enabled = true;
		}
		foreach (Collider coll in blockMe) {
			coll.enabled = false;
		}
	}
	
	public void Wait(bool setMe) {
		if (root == null) return;
		root.SetActiveRecursively(setMe);
		running = setMe;
		UpdateDisplay();
		// Colliders are switched opposite to the screen, so input behind it is blocked only while
		// it shows.
		foreach (Collider coll in blockMe) {
			coll.enabled = !setMe;
		}
	}

	public void UpdateDisplay() {
		if (root == null) return;
		queue.text = GenericAssetBundleLoader._instance.QueueCount() + " left";
		float perc = GenericAssetBundleLoader._instance.DownloadProgress();
		progress.text = ((int)(perc*100)) + " %";
		progressBar.localScale = new Vector3(perc,1,1);
		if (!running && myCamera != null) {
			myCamera.enabled = running;
		}
	}

	void Update () {
		if (running) {
			if (shortBuffer.isRunning) {
				if (shortBuffer.RunEnd(Time.deltaTime)) {
					Wait(CheckWait());
				}
			} else if (CheckWait()) {
				UpdateDisplay();
			} else {
				Wait(false);
			}
		}
	}
}
