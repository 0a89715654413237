/*
 * Warms up effect materials and audio clips. Each material is shown on its own spawned mesh and
 * each clip plays on its own audio object for waitFrames updates, after which the meshes are
 * hidden, the audio stops and the component sleeps. A "loading:end" message re-shows the meshes
 * and restarts the count, but it does not replay the audio.
 */
using UnityEngine;

public class PreloadEffects : CUMonoBehaviour {
	public AudioClip[] preloadAudio;
	private AudioSource[] loadedSource;
	
	public GameObject audioPrefab;
	
	public Material[] preloadEffects;
	private Renderer[] loadedMesh;
	
	public GameObject meshPrefab;
	
	public int frames;
	public int waitFrames = 15;
	
	void OnDestroy () {
		// Removes the listener so that the message no longer calls into a destroyed object.
		Messenger.RemoveListener("loading:end", Restart);
	}
	
	// Use this for initialization
	void Start () {
		Messenger.AddListener("loading:end", Restart);
		// Mesh and audio objects are created once, as children at this position and on this layer.
		loadedMesh = new MeshRenderer[preloadEffects.Length];
		for(int i = 0; i < preloadEffects.Length; i++)
		{
			GameObject newMesh = Instantiate(meshPrefab) as GameObject;
			newMesh.transform.parent = transform;
			newMesh.transform.position = transform.position;
			newMesh.layer = gameObject.layer;
			loadedMesh[i] = newMesh.renderer;
			loadedMesh[i].sharedMaterial = preloadEffects[i];
		}
		
		loadedSource = new AudioSource[preloadAudio.Length];
		for(int i = 0; i < preloadAudio.Length; i++)
		{
			GameObject newAudio = Instantiate(audioPrefab) as GameObject;
			newAudio.transform.parent = transform;
			newAudio.transform.position = transform.position;
			newAudio.layer = gameObject.layer;
			loadedSource[i] = newAudio.audio;
			loadedSource[i].clip = preloadAudio[i];
			loadedSource[i].Play();
		}
	}
	
	// Update is called once per frame
	public override void CentralUpdate (float dt) {
		frames++;
		// With waitFrames 15, shutdown runs on the 16th update after Start or Restart.
		if(frames > waitFrames){
			
			for(int i = 0; i < preloadAudio.Length; i++)
			{
				loadedSource[i].Stop();
			}
			
			for(int i = 0; i < preloadEffects.Length; i++)
			{
				loadedMesh[i].enabled = false;
			}
			
			isAwake = false;
		}
	}
	public void Restart(){
		frames = 0;
		isAwake = true;
		for(int i = 0; i < preloadEffects.Length; i++)
		{
			loadedMesh[i].enabled = true;
		}
	}
}
