/*
 * Requests the level bundles for its index on Start, relying on AssetBundleLoader's Awake having
 * registered the shared loader; the bundles handed back are ignored.
 */
using UnityEngine;

public class AssetBundleQueue : MonoBehaviour, AssetBundleListener {
	public int assetBundleIndex;
	// Use this for initialization
	void Start () {
		SharedInfo.assetBundleLoader.Load(assetBundleIndex, this);
	}
	
	public void AssetBundleFound (AssetBundle bundle, AssetBundleLoader.AssetBundleType type){
		
	}
}
