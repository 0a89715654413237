/*
 * Settings toggle for skipping music bundles: each activation flips
 * AssetBundleLoader.blockMusicLoad, saves it under the blockMusic key read in the loader's Awake,
 * and shows the ON material while loading is blocked.
 */
using UnityEngine;

public class FasterLoadMusic : UserInterfaceUtility {
	public bool blockMusic;
	public Material ON;
	public Material OFF;
	public Renderer myRenderer;
	
	void Start () {
		UpdateVisual();
	}
	
	public override void Activated (int idx)
	{
		blockMusic = !AssetBundleLoader.blockMusicLoad;
		PlayerPrefs.SetInt("blockMusic",blockMusic ? 1 : 0);
		
		AssetBundleLoader.blockMusicLoad = blockMusic;
		UpdateVisual();
	}
	
	void UpdateVisual(){
		myRenderer.sharedMaterial = AssetBundleLoader.blockMusicLoad ? ON : OFF;
	}
}
