/*
 * Reports a found bundle with its name and listener count, loaded text, or a failed bundle name.
 */
using UnityEngine;

public interface GenericAssetBundleListener
{
	void AssetBundleFound(AssetBundle bundle, string bundleName, int listeners);
	void TextFound(string text, string fileName);
	void Error(string bundleName);
}
