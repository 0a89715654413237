/*
 * Settings toggle for skipping high-resolution texture bundles: activation flips
 * AssetBundleLoader.blockTextureLoad and saves it under blockHighRes. The loader's Awake also
 * blocks textures at low quality or in the OSX editor, so a saved 0 does not by itself enable
 * loading.
 */
using UnityEngine;

public class FasterLoadTextures : UserInterfaceUtility {
	public bool blockTextures;
	public Material ON;
	public Material OFF;
	public Renderer myRenderer;
	
	void Start () {
		UpdateVisual();
	}
	
	public override void Activated (int idx)
	{
		blockTextures = !AssetBundleLoader.blockTextureLoad;
		PlayerPrefs.SetInt("blockHighRes",blockTextures ? 1 : 0);
		
		AssetBundleLoader.blockTextureLoad = blockTextures;
		Debug.Log("AssetBundleLoader.blockTextureLoad "+AssetBundleLoader.blockTextureLoad);
		UpdateVisual();
	}
	
	void UpdateVisual(){
		myRenderer.sharedMaterial = AssetBundleLoader.blockTextureLoad ? ON : OFF;
	}
}
