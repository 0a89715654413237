/*
 * Downloads asset bundles and text files one at a time from a per-platform URL and reports the
 * results to listeners. StartLoad queues an instruction, merging a request for a name already
 * queued into that entry's listener list, and starts the Load coroutine only when no download is
 * running. Load works the queue from the front: it waits for each WWW, notifies the listeners and
 * then removes the entry. The static _instance set in Awake lets other components read Busy,
 * QueueCount and DownloadProgress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GenericABListener : GenericAssetBundleListener {
	/// <summary>
	/// Default listener for loads nobody waits on: it logs, and it unloads the bundle together with
	/// its loaded objects when it was the only listener.
	/// </summary>
	public void AssetBundleFound(AssetBundle bundle, string bundleName, int listeners) {
		Debug.Log("Generic ABFound - "+bundleName);
		if (listeners <= 1) {
			bundle.Unload(true);
		}
	}

	public void TextFound(string text, string fileName) {
		Debug.Log("Generic TextFound - "+text);
	}

	public void Error(string bundleName) {
		Debug.Log("Generic Error - "+bundleName);
	}
}

public class GenericAssetBundleInstruction {
	public string assetBundleName;
	public List<GenericAssetBundleListener> listener; // Remember this for later
	public AssetType myType;
	public enum AssetType {BUNDLE, TEXT};

	public GenericAssetBundleInstruction(string nameIn, GenericAssetBundleListener listenerIn, AssetType typeIn) {
		assetBundleName = nameIn;
		listener = new List<GenericAssetBundleListener>();
		listener.Add(listenerIn);
		myType = typeIn;
	}
}

public class GenericAssetBundleLoader : MonoBehaviour {
	public static GenericAssetBundleLoader _instance;
	WWW download;
	string url;
	
	// ASSET BUNDLES: Be sure to adjust the 'root' and 'gameName' values to your game.
	string romperRoot = "https://www.bundlehost.example/assetbundles/";
	public string gameName = "";
	string webRoot 		= "/web/";
	string iPhoneRoot 	= "/iphone/";
	string androidRoot 	= "/android/";
	string osxRoot 		= "/osx/";
	string winRoot  	= "/win/";

	public string root = "";
	GenericABListener dummy = new GenericABListener();

	public List<GenericAssetBundleInstruction> myQueue = new List<GenericAssetBundleInstruction>();
	
	/// <summary>
	/// root becomes the host path plus gameName plus a platform folder; on a platform that matches
	/// no branch, root keeps its inspector value.
	/// </summary>
	void Awake() {
		_instance = this;
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			root = romperRoot + gameName + iPhoneRoot;
		} else if(Application.platform == RuntimePlatform.Android){
			root = romperRoot + gameName + androidRoot;
		} else if(Application.platform == RuntimePlatform.OSXPlayer) {
			root = romperRoot + gameName + osxRoot;
		} else if(Application.platform == RuntimePlatform.WindowsPlayer) {
			root = romperRoot + gameName + winRoot;
		} else if(Application.isWebPlayer){
			root = romperRoot + gameName + webRoot;
		}
	}
	
	public bool Busy() {
		// download is non-null exactly while Load is waiting on an item.
		return !(download == null);
	}
	
	public int QueueCount() {
		return myQueue.Count;
	}
	
	public float DownloadProgress() {
		if (download == null) {
			return 0;
		}
		return download.progress;
	}
	
	public void StartLoad(string assetBundleName) {
		StartLoad(assetBundleName, dummy, GenericAssetBundleInstruction.AssetType.BUNDLE);
	}
	
	public void StartLoad(string assetBundleName, GenericAssetBundleListener listenerIn) {
		StartLoad(assetBundleName, listenerIn, GenericAssetBundleInstruction.AssetType.BUNDLE);
	}
	
	public void StartLoad(string assetBundleName, GenericAssetBundleListener listenerIn, GenericAssetBundleInstruction.AssetType myType) {
		Debug.Log("StartLoad "+assetBundleName);
	
		// A queued name, including the one downloading now, gains this listener instead of a
		// second entry. The default listener is never added this way, so after a preload the real
		// listener makes the count 2 and the default listener leaves the bundle loaded.
		foreach (GenericAssetBundleInstruction myInstruction in myQueue) {
			if (myInstruction.assetBundleName == assetBundleName) {
				Debug.Log("Double "+assetBundleName);
				if (!(listenerIn is GenericABListener)) {
					myInstruction.listener.Add(listenerIn);
				}
				return;
			}
		}
		
		myQueue.Add(new GenericAssetBundleInstruction(assetBundleName, listenerIn, myType));
		
		// A name queued while a download runs is picked up by the running loop, so only one Load
		// coroutine works at a time.
		if (!Busy()) {
			StartCoroutine(Load());
		}
	}
	
	void Error(GenericAssetBundleInstruction myInstruction, string error) {
		Debug.Log("AB-Error Bundle "+myInstruction.assetBundleName+" "+error);
		foreach (GenericAssetBundleListener listener in myInstruction.listener) {
			listener.Error(myInstruction.assetBundleName);
		}
	}
	
	IEnumerator Load() {
		while (myQueue.Count > 0) {
			url = root;
			url += myQueue[0].assetBundleName;
			
			if (myQueue[0].myType == GenericAssetBundleInstruction.AssetType.BUNDLE) {
				if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
					// In the editor, bundles are read from an AssetBundles folder next to the
					// Assets folder, followed by url; every bundle is requested from the cache
					// with version 1.
					download = WWW.LoadFromCacheOrDownload("file://"+Application.dataPath+"/../AssetBundles/"+url, 1);
				} else {
					download = WWW.LoadFromCacheOrDownload(url, 1);
				}
			} else if (myQueue[0].myType == GenericAssetBundleInstruction.AssetType.TEXT) {
				if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
					// Text files are fetched from the web folder whenever the code runs in the
					// editor.
					url = romperRoot + gameName + webRoot + myQueue[0].assetBundleName;
				}
				download = new WWW(url);
			}

			yield return download;

			// On success each listener gets the bundle or text together with the total listener
			// count; a missing result reports an error to all listeners once and stops the
			// notifications.
			if (download != null && download.error == null) {
				foreach (GenericAssetBundleListener listener in myQueue[0].listener) {
					if (myQueue[0].myType == GenericAssetBundleInstruction.AssetType.BUNDLE && download.assetBundle != null) {
						listener.AssetBundleFound(download.assetBundle, myQueue[0].assetBundleName, myQueue[0].listener.Count);
					}else if (myQueue[0].myType == GenericAssetBundleInstruction.AssetType.TEXT && download.text != null) {
						listener.TextFound(download.text, myQueue[0].assetBundleName);
					} else {
						Error(myQueue[0], "Null Result");
						break;
					}
				}
			} else {
				Error(myQueue[0], download.error);
			}
			download = null;
			// The entry stays at the front until its download and callbacks finish, which is why
			// StartLoad can still merge listeners into it.
			myQueue.Remove(myQueue[0]);
		}
	}
}
