using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>J20 asset bundles.</summary>
public class AssetBundleTests : Game, IDisposable
{
	string folder = Path.Combine(Path.GetTempPath(), "j20-" + Guid.NewGuid().ToString("N"));
	GenericAssetBundleLoader loader;
	AssetBundleLoader bundles;
	SoundTrack music;
	LevelAssetBundles level;
	Material wall;
	Texture2D plain;

	public AssetBundleTests()
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "level2music"), "Loop2\n");
		File.WriteAllText(Path.Combine(folder, "level2hires"), "Wall\n");
		Host.SetPlatform(RuntimePlatform.Android);
		Host.SetQuality(2);
	}

	public new void Dispose()
	{
		base.Dispose();
		Directory.Delete(folder, true);
	}

	/// <summary>The level's bundle set of jobs.md; the loader's root points at the test's folder.</summary>
	void BuildLevelBundles(string musicBundle, Action more)
	{
		Host.Build(delegate {
			loader = Add<GenericAssetBundleLoader>("AssetBundles");
			bundles = Add<AssetBundleLoader>("Loader");
			bundles.levelMusic = new[] { musicBundle };
			bundles.highResTextures = new[] { "level2hires" };
			music = Add<SoundTrack>("Music");
			AudioClip clipA = new AudioClip("A", 4);
			music.loops = new[] {
				new StartLoop { height = 0, loop = clipA },
				new StartLoop { height = 40, loop = clipA, assetBundle = true, assetBundleName = "Loop2" },
			};
			wall = new Material(Shader.Find("Diffuse"));
			plain = new Texture2D();
			level = Add<LevelAssetBundles>("LevelBundles");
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
		RunUntil(() => level.textures[0].assetBundleName == "DOWNLOADED", 10, 0.1f);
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
		AssetBundle musicBundle = bundles.assetBundleMusic[0], hiresBundle = bundles.assetBundleTexture[0];
		Assert.Equal("level2music", musicBundle.name);
		Assert.Equal("level2hires", hiresBundle.name);
		Assert.False(loader.Busy());
		Assert.Equal(0, loader.QueueCount());

		// The next level load unloads both bundles and drops the level's reference.
		Messenger<int>.Invoke("loading:destroy", 3);
		Assert.True(musicBundle.unloaded && hiresBundle.unloaded);
		Assert.Null(SharedInfo.levelAssetBundles);
	}
}
