// Stand-in for Unity's engine: Application, Time, Debug, PlayerPrefs and the small engine
// services (QualitySettings, RenderSettings, LayerMask, Gizmos, Caching, attributes, enums).
// They replace the player: scene loads are handed to the host, PlayerPrefs live in memory,
// Debug.Log writes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for Unity's Application, Time, Debug, PlayerPrefs and a few small engine services,
	/// handing scene loads to the host and keeping preferences in memory.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum Space
	{
		World = 0,
		Self = 1
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public class AsyncOperation
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}
	}

	public static class Application
	{
		internal static RuntimePlatform runtimePlatform = RuntimePlatform.WindowsEditor;
		internal static string data = System.IO.Directory.GetCurrentDirectory();
		static int frameRate = -1;

		public static RuntimePlatform platform
		{
			get { return runtimePlatform; }
		}

		public static bool isWebPlayer
		{
			get { return false; }
		}

		public static string dataPath
		{
			get { return data; }
		}

		public static int targetFrameRate
		{
			get { return frameRate; }
			set { frameRate = value; }
		}

		/// <summary>The host's scene loader builds what scene `index` holds.</summary>
		public static void LoadLevelAdditive(int index)
		{
			Host.LoadScene(index);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			// The async load finishes inside this call and the operation is done at once, unlike
			// Unity, where the scene arrives and isDone turns true on a later frame.
			Host.LoadScene(index);
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		/// <summary>
		/// Only logs, unlike Unity, where a built player closes.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}

	public static class Time
	{
		internal static float scale = 1;
		internal static float frameScale = 1;
		internal static float frameDelta;
		internal static float elapsed;

		/// <summary>The host's step times timeScale as it was when the frame began; a change applies from the next frame.</summary>
		public static float deltaTime
		{
			get { return frameDelta * frameScale; }
		}

		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static float time
		{
			get { return elapsed; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}
	}

	public static class Debug
	{
		internal static List<string> log = new List<string>();

		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			string text = message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
			log.Add(text);
			if (Host.echo)
				Console.WriteLine(text);
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> store = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			object v;
			return store.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key)
		{
			object v;
			return store.TryGetValue(key, out v) && v is float ? (float)v : 0;
		}

		public static string GetString(string key)
		{
			object v;
			return store.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetInt(string key, int value)
		{
			store[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			store[key] = value;
		}

		public static void SetString(string key, string value)
		{
			store[key] = value;
		}

		public static void DeleteAll()
		{
			store.Clear();
		}

		/// <summary>
		/// Does nothing, unlike Unity, which writes the preferences to disk; these live only in the
		/// dictionary and are gone when the process ends.
		/// </summary>
		public static void Save()
		{
		}
	}

	public static class QualitySettings
	{
		internal static int level = 3;

		public static int GetQualityLevel()
		{
			return level;
		}
	}

	public static class RenderSettings
	{
		internal static Color ambient = new Color(0.2f, 0.2f, 0.2f, 1);

		public static Color ambientLight
		{
			get { return ambient; }
		}
	}

	public struct LayerMask
	{
		internal static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : "";
		}
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name)
		{
		}
	}

	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;

		/// <summary>AddComponent adds the required component first when it is missing.</summary>
		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}
}
