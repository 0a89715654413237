/*
 * Loads per-level music and high-resolution texture bundles, caches them by level index and hands
 * them to a listener. Load records the listener and current index, replays any cached bundles at
 * once, then starts fresh loads through GenericAssetBundleLoader, whose callback routes results
 * back by bundle name. Static block flags, set from PlayerPrefs or low quality, skip loading, and
 * the FasterLoad toggles change them at runtime.
 */
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour, GenericAssetBundleListener {
	public enum AssetBundleType {
		MUSIC, TEXTURE
	};
	public string texture = "hires";
	public string music = "music";
	public string[] highResTextures;
	public string[] levelMusic;
	public AssetBundle[] assetBundleMusic;
	public AssetBundle[] assetBundleTexture;
	/// <summary>
	/// Sized by levelMusic, so a Load index must be valid for levelMusic and highResTextures alike.
	/// </summary>
	AssetBundleListener[] listeners;
	public int currentIndex;
	
	public static bool blockTextureLoad;
	public static bool blockMusicLoad;
	
	void Awake () {
		SharedInfo.assetBundleLoader = this;
		listeners = new AssetBundleListener[levelMusic.Length];
		assetBundleMusic = new AssetBundle[levelMusic.Length];
		assetBundleTexture = new AssetBundle[highResTextures.Length];
		
		// Textures are blocked when the player chose it, at quality level 0 or below, or in the
		// OSX editor; music when chosen or at quality 0 or below.
		blockTextureLoad = PlayerPrefs.GetInt("blockHighRes") == 1;
		if(!blockTextureLoad){
			blockTextureLoad = !(QualitySettings.GetQualityLevel() > 0 && Application.platform != RuntimePlatform.OSXEditor);
		}
		
		blockMusicLoad = PlayerPrefs.GetInt("blockMusic") == 1;
		if(!blockMusicLoad){
			blockMusicLoad = QualitySettings.GetQualityLevel() <= 0;
		}
	}
	
	public void Load (int index, AssetBundleListener listenerIn) {
		// Bundles arriving later are stored and delivered at currentIndex, so they go to the index
		// and listener of the most recent Load call.
		currentIndex = index;
		listeners[index] = listenerIn;
		if(assetBundleMusic[index] != null){
			listenerIn.AssetBundleFound(assetBundleMusic[index],AssetBundleType.MUSIC);
		}
		if(!blockTextureLoad && assetBundleTexture[index] != null){
			listenerIn.AssetBundleFound(assetBundleTexture[index],AssetBundleType.TEXTURE);
		}
		
		if(!blockMusicLoad){
			GenericAssetBundleLoader._instance.StartLoad(levelMusic[index], this);
		}
		if(!blockTextureLoad){
			GenericAssetBundleLoader._instance.StartLoad(highResTextures[index], this);
		}
	}
	
	public void Unload (int index) {
		if(assetBundleMusic[index] != null){
			assetBundleMusic[index].Unload(true);
		}
		if(assetBundleTexture[index] != null){
			assetBundleTexture[index].Unload(true);	
		}
	}
		
	public void Error(string bundleName)
	{
	}
	
	public void TextFound (string text, string fileName) {
	}
	
	public void AssetBundleFound (AssetBundle bundle, string bundleName, int listenerCount) {
		
		Debug.Log("ABFound "+bundle.name);
		// Names are matched by substring with music checked first, so a name containing both
		// strings is treated as music.
		if(bundleName.Contains(music)){
			
			// Quality is checked again on arrival; a denied bundle is neither cached nor passed
			// on.
			if(QualitySettings.GetQualityLevel() > 0){
				Debug.Log("Music!");
				assetBundleMusic[currentIndex] = bundle;
				listeners[currentIndex].AssetBundleFound(assetBundleMusic[currentIndex],AssetBundleType.MUSIC);
			} else {
				Debug.Log("Music Denied: Quality "+QualitySettings.GetQualityLevel());
			}
		} else if(bundleName.Contains(texture)){
			
			if(QualitySettings.GetQualityLevel() > 0 && Application.platform != RuntimePlatform.OSXEditor){
				Debug.Log("Texture!");
				assetBundleTexture[currentIndex] = bundle;
				listeners[currentIndex].AssetBundleFound(assetBundleTexture[currentIndex],AssetBundleType.TEXTURE);
			} else {
				Debug.Log("Textures Denied: Quality "+QualitySettings.GetQualityLevel());
			}
		}
	}
}
