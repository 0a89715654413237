/*
 * Exercises the asset bundle path from download to unload. Each test builds a scene whose loader
 * root is a fresh temporary folder, writes small files there under the bundle names, runs frames,
 * and then checks the host log, the music loops, the wall material and the loader's queue. The
 * constructor writes the two shared files and sets Android at quality 2 before any test builds its
 * scene. Dispose deletes the folder after the base cleanup. BuildLevelBundles is the common scene,
 * and a callback adds test-specific objects in the same Host.Build pass, so they exist alongside
 * the loader before any frame runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J20 asset bundles.</summary>
public class AssetBundleTests : Game, IDisposable
{
	/// <summary>
	/// xUnit creates a new instance for each test, and the GUID in the folder name keeps each
	/// test's files apart from every other test's.
	/// </summary>
	string folder = Path.Combine(Path.GetTempPath(), "j20-" + Guid.NewGuid().ToString("N"));
	GenericAssetBundleLoader loader;
	AssetBundleLoader bundles;
	SoundTrack music;
	LevelAssetBundles level;
	Material wall;
	Texture2D plain;

	/// <summary>
	/// The file contents are the asset names the tests later expect. level2music yields a loop
	/// named Loop2, and level2hires yields a texture named Wall.
	/// </summary>
	public AssetBundleTests()
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "level2music"), "Loop2\n");
		File.WriteAllText(Path.Combine(folder, "level2hires"), "Wall\n");
		Host.SetPlatform(RuntimePlatform.Android);
		Host.SetQuality(2);
	}

	/// <summary>
	/// Because this class redeclares IDisposable, the interface maps to this method, so xUnit calls
	/// it. It runs the base cleanup first, then recursively deletes the folder along with any files
	/// a test added to it.
	/// </summary>
	public new void Dispose()
	{
		base.Dispose();
		Directory.Delete(folder, true);
	}

	/// <summary>The level's bundle set of jobs.md; the loader's root points at the test's folder.</summary>
	void BuildLevelBundles(string musicBundle, Action more)
	{
		// The caller's extras run last inside the same build pass, so they are created together
		// with the loader, the music and the level bundles.
		Host.Build(delegate {
			loader = Add<GenericAssetBundleLoader>("AssetBundles");
			bundles = Add<AssetBundleLoader>("Loader");
			// The music bundle name is a parameter. The second test passes level2tunes, which is
			// named for neither music nor hires, to show that such a bundle is ignored.
			bundles.levelMusic = new[] { musicBundle };
			bundles.highResTextures = new[] { "level2hires" };
			music = Add<SoundTrack>("Music");
			AudioClip clipA = new AudioClip("A", 4);
			// Only the loop at height 40 is flagged for a bundle. Its assetBundleName Loop2
			// matches the content of level2music. After the download, the first test expects that
			// name to read DOWNLOADED and the flag to be cleared.
			music.loops = new[] {
				new StartLoop { height = 0, loop = clipA },
				new StartLoop { height = 40, loop = clipA, assetBundle = true, assetBundleName = "Loop2" },
			};
			wall = new Material(Shader.Find("Diffuse"));
			plain = new Texture2D();
			level = Add<LevelAssetBundles>("LevelBundles");
			// The texture entry starts with plain as its default. The first test checks that
			// wall.mainTexture is plain before the download and a texture named Wall after it.
			level.textures = new[] { new AssetBundleTexture { assetBundleName = "Wall", sharedMaterial = wall, defaultTexture = plain } };
			if (more != null)
				more();
		});
		loader.root = "file://" + folder + "/";
	}

	[Fact]
	public void ALevelGetsItsMusicAndTexturesAndUnloadsThemOnTheNextLoad()
	{
		BuildLevelBundles("level2music", null);
		Assert.Same(plain, wall.mainTexture);
		// RunUntil allows up to 10 frames of 0.1 s. The texture entry's name turning to DOWNLOADED
		// marks the last arrival.
		RunUntil(() => level.textures[0].assetBundleName == "DOWNLOADED", 10, 0.1f);
		// Both loads start before either is found. Each found bundle logs its kind before
		// AB-Found. The two named asset requests are received last, music before texture.
		Assert.Equal(new[] {
			"StartLoad level2music", "StartLoad level2hires",
			"ABFound level2music", "Music!", "AB-Found", "ABFound level2hires", "Texture!", "AB-Found",
			"AB-Request RECIEVED Loop2", "AB-Request RECIEVED Wall",
		}, Host.log);
		StartLoop loop2 = music.loops[1];
		Assert.Equal("Loop2", loop2.loop.name);
		Assert.Same(loop2.loop, loop2.mySource.clip);
		Assert.Equal("DOWNLOADED", loop2.assetBundleName);
		Assert.False(loop2.assetBundle);
		Assert.Equal("A", music.loops[0].mySource.clip.name);
		Assert.Equal("Wall", wall.mainTexture.name);
		Assert.IsType<Texture2D>(wall.mainTexture);
		// The bundles are captured here because the load broadcast below clears the level's
		// references.
		AssetBundle musicBundle = bundles.assetBundleMusic[0], hiresBundle = bundles.assetBundleTexture[0];
		Assert.Equal("level2music", musicBundle.name);
		Assert.Equal("level2hires", hiresBundle.name);
		Assert.False(loader.Busy());
		Assert.Equal(0, loader.QueueCount());

		// The next level load unloads both bundles and drops the level's reference.
		Messenger<int>.Invoke("loading:destroy", 3);
		// With scene 3, loading:destroy unloads both captured bundles and nulls
		// SharedInfo.levelAssetBundles.
		Assert.True(musicBundle.unloaded && hiresBundle.unloaded);
		Assert.Null(SharedInfo.levelAssetBundles);
	}

	/// <summary>
	/// The manager's local profile is fixed as ADMOB, AD and GOOGLE. If its online read fails, the
	/// resulting build is known, which lets the test tell an offline fallback from an online read.
	/// </summary>
	static CustomBuildManager BuildManager(string name, string onlineFile)
	{
		CustomBuildManager manager = Add<CustomBuildManager>(name);
		manager.onlineFilename = onlineFile;
		manager.buildState = new CustomBuildState();
		manager.buildState.saveState = new TextAsset("<BuildInformation><ads>ADMOB</ads><payType>AD</payType><store>GOOGLE</store></BuildInformation>");
		return manager;
	}

	[Fact]
	public void TheWaitHoldsTheLevelWhileTheQueueHandsEachDownloadToItsListener()
	{
		// Same content as level2music, but under a name that is neither music nor hires.
		File.WriteAllText(Path.Combine(folder, "level2tunes"), "Loop2\n");
		// Only build.xml is written. gone.xml is left absent, so the Offline manager's read fails
		// and takes the error path.
		File.WriteAllText(Path.Combine(folder, "build.xml"), "<BuildInformation><ads>CHARTBOOST</ads><payType>PAY</payType><store>AMAZON</store></BuildInformation>");
		AssetBundleWait wait = null;
		BuildLevelBundles("level2tunes", delegate {
			BuildManager("Offline", "gone.xml");
			BuildManager("Online", "build.xml");
			wait = Add<AssetBundleWait>("Wait");
			wait.root = new GameObject("WaitRoot");
			wait.queue = wait.gameObject.AddComponent<TextMesh>();
			wait.progress = new GameObject("Progress").AddComponent<TextMesh>();
			wait.progressBar = wait.progress.transform;
			wait.blockMe = new Collider[0];
			wait.myBuffer = 0.05f;
			Add<SharedSettings>("Shared").levelLoadWait = wait;
			Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		});
		List<float> ticks = new List<float>();
		// Records every dt sent on centralUpdate. While the wait holds the level these are 0, and
		// the last one after it ends is the real 0.1 s frame.
		Messenger<float>.AddListener("centralUpdate", delegate(float dt) { ticks.Add(dt); });
		int builds = 0;
		// Counts custombuild broadcasts. Two are expected, one per manager, including the one that
		// fell back offline.
		Messenger.AddListener("custombuild", delegate { builds++; });
		// The level starts held: its loop passes dt 0, and once the short buffer is out the wait shows the queue.
		Host.Frame(0.1f);
		Assert.True(wait.running);
		Assert.False(wait.root.active);
		Host.Frame(0.1f);
		Assert.True(wait.root.active);
		Assert.Equal("3 left", wait.queue.text);
		Assert.Equal("100 %", wait.progress.text);
		Assert.Equal(new float[] { 0, 0 }, ticks);
		// The wait must finish within 5 more frames of 0.1 s.
		RunUntil(() => !wait.running, 5, 0.1f);
		Assert.False(wait.root.active);
		Assert.Equal(0, loader.QueueCount());
		Assert.Equal(0.1f, ticks[ticks.Count - 1], 5);

		// A bundle named for neither music nor hires is ignored; the texture still arrives.
		Assert.True(Logged("ABFound level2tunes"));
		Assert.False(Logged("Music!"));
		Assert.True(music.loops[1].assetBundle);
		Assert.Equal("Wall", wall.mainTexture.name);
		// A missing text file reaches its listener's Error, which falls back to the local profile;
		// the found one is read from the folder.
		Assert.True(Logged("AB-Error Bundle gone.xml Couldn't open file " + Path.Combine(folder, "gone.xml")));
		int offline = Host.log.IndexOf("CustomBuildManager OFFLINE gone.xml");
		// The offline fallback is logged before the online read.
		Assert.True(offline >= 0 && offline < Host.log.IndexOf("CustomBuildManager ONLINE build.xml"));
		Assert.Equal(2, builds);
		// Although both managers broadcast, myBuild ends as PAY and AMAZON from build.xml, so the
		// online profile is the one left in place.
		Assert.Equal(BuildInformation.Monetization.PAY, CustomBuildState.myBuild.payType);
		Assert.Equal(BuildInformation.Platform.AMAZON, CustomBuildState.myBuild.store);
	}

	[Fact]
	public void TheFasterLoadButtonsChooseTheNextLoadsAndQualityZeroDeniesWhatArrives()
	{
		// Quality must be 0 before the build, so the loader sees it from the start and blocks both
		// downloads.
		Host.SetQuality(0);
		Camera cam = null;
		GameObject all = null, musicBtn = null, texturesBtn = null;
		Material on = new Material(Shader.Find("Diffuse")), off = new Material(Shader.Find("Diffuse"));
		BuildLevelBundles("level2music", delegate {
			all = Button("FasterLoading", new Vector3(-3, 0, 10));
			all.AddComponent<FasterLoading>().myText = new GameObject("State").AddComponent<TextMesh>();
			musicBtn = Button("FasterLoadMusic", new Vector3(0, 0, 10));
			texturesBtn = Button("FasterLoadTextures", new Vector3(3, 0, 10));
			FasterLoadMusic m = musicBtn.AddComponent<FasterLoadMusic>();
			FasterLoadTextures t = texturesBtn.AddComponent<FasterLoadTextures>();
			m.ON = t.ON = on;
			m.OFF = t.OFF = off;
			m.myRenderer = musicBtn.AddComponent<MeshRenderer>();
			t.myRenderer = texturesBtn.AddComponent<MeshRenderer>();
			cam = MenuInput(true);
		});
		// Three frames give the loader its chance to start. The asserts below confirm that no
		// StartLoad was logged.
		Host.Frames(3, 0.1f);
		// At quality 0 the loader blocks both downloads; the buttons show ON.
		Assert.False(Logged("StartLoad level2music") || Logged("StartLoad level2hires"));
		Assert.Same(on, musicBtn.GetComponent<Renderer>().sharedMaterial);
		Assert.Same(on, texturesBtn.GetComponent<Renderer>().sharedMaterial);

		// Tapping each button clears its block flag and swaps it to the OFF material. The texture
		// button also logs its new flag value.
		Tap(cam, musicBtn.transform);
		Tap(cam, texturesBtn.transform);
		Assert.False(AssetBundleLoader.blockMusicLoad || AssetBundleLoader.blockTextureLoad);
		Assert.Same(off, musicBtn.GetComponent<Renderer>().sharedMaterial);
		Assert.True(Logged("AssetBundleLoader.blockTextureLoad False"));

		// The next level asks for both, and the arrivals are denied at quality 0.
		Host.Build(delegate {
			LevelAssetBundles next = Add<LevelAssetBundles>("NextLevel");
			next.textures = level.textures;
			next.music = music;
		});
		Host.Frames(3, 0.1f);
		// The downloads now run, but at quality 0 the arrivals are refused. No AB-Found is logged,
		// the loop keeps its bundle flag, and the music slot stays null.
		Assert.True(Logged("Music Denied: Quality 0") && Logged("Textures Denied: Quality 0"));
		Assert.False(Logged("AB-Found"));
		Assert.True(music.loops[1].assetBundle);
		Assert.Null(bundles.assetBundleMusic[0]);

		// FasterLoading cycles ALL, MUSIC, NONE and back to ALL.
		string[] states = { "LOAD STATE:MUSIC 1 0", "LOAD STATE:NONE 1 1", "LOAD STATE:ALL 0 0" };
		foreach (string state in states)
		{
			Tap(cam, all.transform);
			Assert.Equal(state, all.GetComponent<FasterLoading>().myText.text + " " + PlayerPrefs.GetInt("blockHighRes") + " " + PlayerPrefs.GetInt("blockMusic"));
			Assert.Equal(state.EndsWith("1 1"), AssetBundleLoader.blockMusicLoad);
			Assert.Equal(!state.EndsWith("0 0"), AssetBundleLoader.blockTextureLoad);
		}
		// After the cycle both ints are back to 0. A music tap sets blockMusic to 1 and shows ON,
		// which confirms that ON marks a blocked load.
		Tap(cam, musicBtn.transform);
		Assert.Equal(1, PlayerPrefs.GetInt("blockMusic"));
		Assert.Same(on, musicBtn.GetComponent<Renderer>().sharedMaterial);
	}
}
