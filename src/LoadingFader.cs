/*
 * Drives level loading as a state machine stepped once per frame in Update. LoadStart accepts a
 * request only in READY, and LoadBegin starts the transition in. Each time the transition event
 * stops running, Update advances one step: TRANSITION_IN tears down the old level and loads the
 * shared scene, LOAD_DESTROY waits for shared settings, and LOAD_PRELEVEL waits for the asset
 * bundle loader and starts the async load. LOAD_LEVEL polls that load until LoadEnd starts the
 * transition out, then TRANSITION_OUT waits for the gate to open. DONE is turned back into READY
 * by Reset on the next frame.
 */
using UnityEngine;

////////////////////////////////////////////////
//  LoadingFader
////////////////////////////////////////////////

public class LoadingFader : MonoBehaviour {
	
	public TextMesh loadName;
	private bool showProGrip = false;
	
	public Camera myCamera = null;
	public AudioSource mySource = null;
	public AudioListener myListener = null;
	private int level = 0;
	private bool loadEnd = false;

	public bool isAsync;
	/// <summary>
	/// Handle of the async level load. While it is non-null, the load-step branch in Update is
	/// skipped, so it stays set from LOAD_PRELEVEL until Reset clears it. This also keeps
	/// TRANSITION_OUT from re-entering the load steps.
	/// </summary>
	private AsyncOperation ops = null;
	private float progRef = 0.0f;
	public enum LoadState { START, TRANSITION_IN, LOAD_DESTROY, LOAD_PRELEVEL, LOAD_LEVEL, TRANSITION_OUT, DONE, READY }
	public LoadState myState;

	public int menu = 0;
	public int shared = 0;

	public bool startBlack;
	Timer startFader = new Timer();
	Timer testTimer = new Timer();
	
	public LoadingTransition gate = null;

	public RomperEvent transition;
	
	// //////////////////////////////////////////////
	// Static
	
	public static LoadingFader GetFader()
	{	return FindObjectOfType(typeof(LoadingFader)) as LoadingFader;
	}
	
	// //////////////////////////////////////////////
	// Common
	
	void Start()
	{	myListener.enabled = false;
		// Reset puts the fader in READY, so LoadStart can accept the first request.
		Reset();
		
		Messenger<string>.AddListener("loadingName", LoadingName);
	}


	void OnDestroy()
	{	Messenger<string>.RemoveListener("loadingName", LoadingName);
	}
	
	/// <summary>
	/// Names of zero or one character are replaced by a placeholder.
	/// </summary>
	void LoadingName(string nameIn)
	{	if(nameIn.Length <= 1)
		{	loadName.text = ". . .";
			return;
		}
	
	
		loadName.text = nameIn;
	}

	void Update()
	{	if(myState == LoadState.READY || myState == LoadState.DONE)
		{	if(myState == LoadState.DONE)
				Reset();
		
			return;
		}
	
		// Wait for the level load
		if(myState == LoadState.LOAD_LEVEL && ops != null)
		{	if(ops.isDone)
			{	LoadEnd();
			}
			else
			if(testTimer.RunReset(Time.deltaTime))
			{	testTimer.Countdown(3.0f);
				// The timer is armed for 1.5 s when the async load starts and for 3 s after each
				// of these messages, so waits are announced repeatedly while the load runs;
				// LoadingTips answers with a long tip.
				Messenger.Invoke("loadingWait");
			}
		}
		
		if(!transition.life.isRunning)
		{	// Do the load
			if(ops == null)
			{	if(myState == LoadState.TRANSITION_IN)
				{	myState = LoadState.LOAD_DESTROY;
					Debug.Log("loading:destroy " + level);
					Messenger<int>.Invoke("loading:destroy", level);
					
					if(SharedInfo.levelSettings != null)
						DestroyImmediate(SharedInfo.levelSettings.gameObject);
					
					// Frees what the destroyed level held before the next level is loaded.
					Resources.UnloadUnusedAssets();
					System.GC.Collect();
					
					Messenger.Invoke("loading:shared");
					Debug.Log("loading:shared ");
					
					// The shared scene is loaded only when its settings do not yet exist; once
					// they do, the LOAD_DESTROY branch moves on at the next idle frame.
					if(SharedInfo.sharedSettings == null)
						Application.LoadLevelAdditive(shared);
					
					Messenger.Invoke("audio:listener:off");
					
					// This listener stands in while others are switched off during the load; Reset
					// and LoadEnd turn it off again.
					myListener.enabled = true;
				}
				else
				if(SharedInfo.sharedSettings != null && myState == LoadState.LOAD_DESTROY)
				{	myState = LoadState.LOAD_PRELEVEL;
					Debug.Log("loading:prelevel");
					Messenger<int>.Invoke("loading:prelevel", level);
				}
				else
				if(myState == LoadState.LOAD_PRELEVEL && !GenericAssetBundleLoader._instance.Busy())
				{	ops = Application.LoadLevelAdditiveAsync(level);
					NativeInterface.StartLoading();
					testTimer.Countdown(1.5f);
					myState = LoadState.LOAD_LEVEL;
				}
			}
			
			
			// Since ops stays set after LoadEnd, this check runs when the transition out has
			// finished and completes the load once the gate reports open.
			if(myState == LoadState.TRANSITION_OUT)
			if(gate.IsOpen())
			{	myListener.enabled = false;
				myState = LoadState.DONE;
				Messenger.Invoke("loading:complete");
				Debug.Log("loading:complete ");
			}
		}
	}
	
	// //////////////////////////////////////////////
	// Load state machine
	
	public bool IsMenu()
	{	return (menu == level);
	}
	
	public void LoadMenu()
	{	LoadStart(menu);
	}
	
	/// <summary>
	/// Ignored unless READY, so a request made during a load is dropped.
	/// </summary>
	public void LoadStart(int lvl)
	{	if(myState != LoadState.READY)
			return;
		
		LoadBegin(lvl);
	}
	
	private void LoadBegin(int lvl)
	{	level = lvl;
		myState = LoadState.START;
		myCamera.enabled = true;
		progRef = 0.0f;
		
		Messenger<int>.Invoke("loading:begin", level);
		Debug.Log("loading:begin " + level);
		
		myState = LoadState.TRANSITION_IN;
		transition.SpawnInSpace(Vector3.zero);
		
		transform.parent.parent = null;
		
		// Takes over the soundtrack's audio source and parents it here; LoadEnd later fades it out
		// through its AudioFade component.
		SoundTrack s = FindObjectOfType(typeof(SoundTrack)) as SoundTrack;
		if(s != null)
		{	mySource = s.StopAndTakeOver();
			mySource.transform.parent = transform;
		}
	
		testTimer.Countdown(1.5f);
	}
	
	public void Reset()
	{	myState = LoadState.READY;
		ops = null;
		myListener.enabled = false;
		myCamera.enabled = false;
	}
	
	/// <summary>
	/// Called from Update once the async load is done. It restores the time scale, restarts the
	/// soundtrack and replays the transition that TRANSITION_OUT waits on.
	/// </summary>
	public void LoadEnd()
	{	// Revert to normal state
		loadEnd = false;
		myListener.enabled = false;
		
		myState = LoadState.TRANSITION_OUT;
		
		Time.timeScale = 1.0f;
		
		SoundTrack s = FindObjectOfType(typeof(SoundTrack)) as SoundTrack;
		if(s != null)
			s.Play(0);
		
		if(mySource != null)
			mySource.GetComponent<AudioFade>().AutoDesctruct(1.0f);
		
		Messenger.Invoke("loading:end");	
		Debug.Log("loading:end");
		NativeInterface.StopLoading();
		
		transition.SpawnInSpace(Vector3.zero);
	}
}
