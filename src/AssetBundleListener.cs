/*
 * Receives each found asset bundle with its loader-defined type.
 */
using UnityEngine;

public interface AssetBundleListener
{
	void AssetBundleFound(AssetBundle bundle, AssetBundleLoader.AssetBundleType type);
}
