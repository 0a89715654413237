/*
 * Loads a level's music loops and textures from an asset bundle and installs them in the scene.
 * Awake registers the component in SharedInfo and gives empty material textures their defaults,
 * and Start asks the loader for bundle assetBundleIndex with this as listener. AssetBundleFound
 * starts async loads and counts them in wait, and Update polls them each frame, installs the
 * finished assets and lowers wait. On "loading:destroy" the bundle is unloaded and the shared
 * reference is cleared.
 */
using UnityEngine;

[System.Serializable]
public class AssetBundleTexture
{
	public string assetBundleName;
	public Material sharedMaterial;
	public Texture defaultTexture;
}

public class LevelAssetBundles : MonoBehaviour, AssetBundleListener
{		
	public int assetBundleIndex;
	public AssetBundleTexture[] textures;
	public SoundTrack music;
	/// <summary>
	/// Indexed like music.loops; slots stay null for loops not flagged for bundle loading.
	/// </summary>
	AssetBundleRequest[] musicRequest;
	AssetBundleRequest[] textureRequest;
	int wait;
	bool start;
	int frames;
	int startAfter = 10;

	void Awake()
	{
		SharedInfo.levelAssetBundles = this;
		ResetTextures();
	}

	void Start()
	{
		if(music == null)
		{
			music = FindObjectOfType(typeof(SoundTrack)) as SoundTrack;
		}
	
		SharedInfo.assetBundleLoader.Load(assetBundleIndex,this);
		Messenger<int>.AddListener("loading:destroy",LoadingLevel);
	}

	void OnDestroy()
	{
		Messenger<int>.RemoveListener("loading:destroy",LoadingLevel);		
	}
	
	public void Unload()
	{
		SharedInfo.assetBundleLoader.Unload(assetBundleIndex);
	}

	public void AssetBundleFound(AssetBundle bundle, AssetBundleLoader.AssetBundleType type)	
	{
		Debug.Log("AB-Found");

		if(type == AssetBundleLoader.AssetBundleType.MUSIC)
		{
			musicRequest = new AssetBundleRequest[music.loops.Length];
			
			for(int i = 0; i < music.loops.Length; i ++)
			{
				// Only loops flagged assetBundle are requested, so wait counts just those.
				if(music.loops[i].assetBundle)
				{
					musicRequest[i] = bundle.LoadAsync(music.loops[i].assetBundleName,typeof(AudioClip));
					wait ++;
				}
			}	
		}
		else
		if(type == AssetBundleLoader.AssetBundleType.TEXTURE)
		{
			textureRequest = new AssetBundleRequest[textures.Length];
			
			for(int i = 0; i < textures.Length; i ++)
			{
				textureRequest[i] = bundle.LoadAsync(textures[i].assetBundleName,typeof(Texture2D));															 
				wait ++;
			}
		}
	}

	void Update()
	{		
		
		// Polling stops once every started request has been installed and wait is back at zero.
		if(wait > 0)
		{						
			if(musicRequest != null)
			{
				for(int i = 0; i < music.loops.Length; i ++)
				{		
					if(musicRequest[i] != null && musicRequest[i].isDone)
					{		
						Debug.Log("AB-Request RECIEVED "+music.loops[i].assetBundleName);
						music.loops[i].loop = musicRequest[i].asset as AudioClip;
						music.loops[i].assetBundleName = "DOWNLOADED";
						music.loops[i].mySource.clip = musicRequest[i].asset as AudioClip;
						music.loops[i].assetBundle = false;
						
						// Clearing the slot keeps a finished request from being installed and
						// counted down again on the next frame.
						musicRequest[i] = null;
						wait --;
					}
				}
			}
			
			if(textureRequest != null)
			{
				for(int i = 0; i < textures.Length; i ++)
				{		
					if(textureRequest[i] != null && textureRequest[i].isDone)
					{									
						Debug.Log("AB-Request RECIEVED "+textures[i].assetBundleName);
						textures[i].assetBundleName = "DOWNLOADED";	
						
						textures[i].sharedMaterial.mainTexture = textureRequest[i].asset as Texture2D;						
						
						textureRequest[i] = null;
						wait --;
					}
				}
			}
		}						
	}

	public void ResetTextures()
	{
		for(int i = 0; i < textures.Length; i ++)
		{
			// Only an empty slot gets the default, so a texture already assigned is kept.
			if(textures[i].sharedMaterial.mainTexture == null)
			{
				textures[i].sharedMaterial.mainTexture = textures[i].defaultTexture;
			}
		}
	}	

	public void LoadingLevel(int level)
	{	
		if(Application.platform == RuntimePlatform.OSXEditor)	
		{		
			ResetTextures();	
		}
		Unload();
		SharedInfo.levelAssetBundles = null;
	}
}
