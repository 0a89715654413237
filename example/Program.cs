// The start program. Unity would load the game's first scene and call the scripts in it; here this
// program does the host's part on the engine stand-in: it builds the boot scene (the loader, the
// splash and the update loop), builds the shared and menu scenes when the loader asks for them,
// and runs frames until the first level load has completed. No game rule lives here.
using System;
using UnityEngine;

public static class Program
{
	const int SharedScene = 2;
	const int MenuScene = 1;
	const int FrameLimit = 600;
	const float FrameTime = 0.05f;

	public static int Main()
	{
		bool complete = false;
		Messenger.AddListener("loading:complete", delegate { complete = true; });
		Host.sceneLoader = BuildScene;
		LoadingFader fader = null;
		Host.Build(delegate { fader = BuildBoot(); });

		LoadingFader.LoadState last = fader.myState;
		for (int frame = 1; frame <= FrameLimit; frame++)
		{
			Host.Frame(FrameTime);
			if (fader.myState != last)
			{
				last = fader.myState;
				Console.WriteLine("[frame " + frame + "] LoadingFader " + last);
			}
			if (complete)
			{
				Host.Frame(FrameTime);
				Console.WriteLine("[frame " + (frame + 1) + "] LoadingFader " + fader.myState + ": the menu scene is loaded");
				return 0;
			}
		}
		Console.WriteLine("The loader did not reach loading:complete within " + FrameLimit + " frames");
		return 1;
	}

	/// <summary>The boot scene: the persistent loader, the update loop and the splash.</summary>
	static LoadingFader BuildBoot()
	{
		RomperEvent transition = new GameObject("Transition").AddComponent<RomperEvent>();
		transition.lifeLength = 1;
		transition.repeatable = true;
		transition.updateLayer = UpdateLayer.UI;
		LoadingTransition gate = new GameObject("Gate").AddComponent<LoadingTransition>();
		gate.myEvent = transition;
		new GameObject("AssetBundles").AddComponent<GenericAssetBundleLoader>();

		GameObject faderRoot = new GameObject("FaderRoot");
		GameObject faderObject = new GameObject("Fader");
		faderObject.transform.parent = faderRoot.transform;
		LoadingFader fader = faderObject.AddComponent<LoadingFader>();
		fader.menu = MenuScene;
		fader.shared = SharedScene;
		fader.loadName = faderObject.AddComponent<TextMesh>();
		fader.myCamera = faderObject.AddComponent<Camera>();
		fader.myListener = faderObject.AddComponent<AudioListener>();
		fader.transition = transition;
		fader.gate = gate;

		GameObject boot = BuildLevelRoot("Boot");
		RomperEvent splash = new GameObject("Splash").AddComponent<RomperEvent>();
		splash.transform.parent = boot.transform;
		splash.lifeLength = 3;
		splash.playOnAwake = true;
		AutoLoad autoLoad = splash.gameObject.AddComponent<AutoLoad>();
		autoLoad.myEvent = splash;
		autoLoad.autoLoadScene = MenuScene;
		autoLoad.autoLoadSkipThreshold = 2;
		return fader;
	}

	/// <summary>A level's root: its LevelSettings, update loop, tints and touch input.</summary>
	static GameObject BuildLevelRoot(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<LevelSettings>();
		CentralUpdate loop = root.AddComponent<CentralUpdate>();
		loop.zeroFrameStart = 0;
		root.AddComponent<TintGroupManager>();
		root.AddComponent<HumanInteraction>();
		return root;
	}

	/// <summary>The scene loader that Application.LoadLevelAdditive(Async) hands a scene to.</summary>
	static void BuildScene(int index)
	{
		Console.WriteLine("[host] building scene " + index);
		if (index == SharedScene)
		{
			SharedSettings shared = new GameObject("Shared").AddComponent<SharedSettings>();
			shared.levelLoadWait = shared.gameObject.AddComponent<AssetBundleWait>();
		}
		else
		{
			BuildLevelRoot("Level " + index);
		}
	}
}
