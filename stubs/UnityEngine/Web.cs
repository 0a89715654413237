// Stand-in for Unity's engine: WWW, AssetBundle, AssetBundleRequest and TextAsset. There is no
// network: WWW reads file:// URLs and plain paths from disk, and any other scheme or a missing
// file sets `error`. A stand-in asset bundle is a text file naming one asset a line; loading an
// asset gives a blank placeholder of the asked type, one frame later.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string content;

		/// <summary>For the host: the file's text, as the inspector would hand it over.</summary>
		public TextAsset(string text)
		{
			content = text;
			isAsset = true;
		}

		public string text
		{
			get { return content; }
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object loaded;

		public Object asset
		{
			get { return done ? loaded : null; }
		}
	}

	public class AssetBundle : Object
	{
		internal List<string> assets;
		/// <summary>Set by Unload, for a run to read back.</summary>
		public bool unloaded;

		/// <summary>For the host: a bundle holding the named assets.</summary>
		public AssetBundle(string name, params string[] assetNames)
		{
			this.name = name;
			assets = new List<string>(assetNames);
			isAsset = true;
		}

		public bool Contains(string name)
		{
			return assets.Contains(name);
		}

		public Object mainAsset
		{
			get { return Placeholder(name, typeof(Object)); }
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.loaded = Contains(name) ? Placeholder(name, type) : null;
			Host.requests.Add(request);
			return request;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
		}

		internal static Object Placeholder(string name, Type type)
		{
			Object asset;
			if (type == typeof(GameObject))
			{
				GameObject go = new GameObject(name, true);
				go.Attach(new Transform());
				asset = go;
			}
			else if (type == typeof(AudioClip))
				asset = new AudioClip(name, 0);
			else if (type == typeof(Object))
				asset = new Object();
			else
				asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			asset.isAsset = true;
			return asset;
		}
	}

	public class WWW
	{
		string path;
		string failure;
		AssetBundle bundle;

		public WWW(string url)
		{
			if (url.StartsWith("file://"))
				path = url.Substring("file://".Length);
			else if (url.Contains("://"))
				failure = "Could not resolve host: no network";
			else
				path = url;
			if (path != null && !File.Exists(path))
				failure = "Couldn't open file " + path;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string error
		{
			get { return failure; }
		}

		public float progress
		{
			get { return 1; }
		}

		public string text
		{
			get { return failure == null ? File.ReadAllText(path) : ""; }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (failure != null)
					return null;
				if (bundle == null)
				{
					List<string> names = new List<string>();
					foreach (string line in File.ReadAllLines(path))
						if (line.Trim().Length > 0)
							names.Add(line.Trim());
					bundle = new AssetBundle(Path.GetFileName(path), names.ToArray());
				}
				return bundle;
			}
		}
	}
}
