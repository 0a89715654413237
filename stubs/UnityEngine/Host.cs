// Stand-in for Unity's engine: the host's part of the player. It replaces Unity's player loop and
// scene loading: building a scene (Awake after every object of it exists), the frame loop (plug-in
// answers, Start, FixedUpdate, Update, coroutines, animation and audio time, LateUpdate,
// end-of-frame destroys), the messages found by name, the contacts that physics would report, and
// what the device sets (touches, mouse, keys, screen, platform, quality). The start program and
// the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<AssetBundleRequest> requests = new List<AssetBundleRequest>();
		static List<Component> pending = new List<Component>();
		static List<Action> answers = new List<Action>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();
		static int buildDepth;

		/// <summary>Debug.Log also writes to standard output.</summary>
		public static bool echo = true;

		/// <summary>Builds what scene `index` holds, for Application.LoadLevelAdditive(Async).</summary>
		public static Action<int> sceneLoader;

		/// <summary>A plug-in's answer, delivered at the start of the next frame, as a native callback would be.</summary>
		public static void Later(Action answer)
		{
			answers.Add(answer);
		}

		/// <summary>Every line Debug.Log wrote.</summary>
		public static List<string> log
		{
			get { return Debug.log; }
		}

		internal static bool building
		{
			get { return buildDepth > 0; }
		}

		/// <summary>Builds a scene: Awake and OnEnable run once everything `build` creates exists and is set.</summary>
		public static void Build(Action build)
		{
			buildDepth++;
			try
			{
				build();
			}
			finally
			{
				buildDepth--;
			}
			if (buildDepth > 0)
				return;
			List<Component> woken = pending;
			pending = new List<Component>();
			foreach (Component c in woken)
				if (!c.destroyed && c.gameObject.activeInHierarchy)
					Wake(c);
		}

		internal static void LoadScene(int index)
		{
			if (sceneLoader != null)
				Build(delegate { sceneLoader(index); });
		}

		/// <summary>Takes a GameObject and its children out of the scene, as a prefab asset.</summary>
		public static void Prefab(GameObject prefab)
		{
			prefab.isAsset = true;
			gameObjects.Remove(prefab);
			foreach (Component c in prefab.components)
			{
				c.isAsset = true;
				components.Remove(c);
				pending.Remove(c);
			}
			foreach (Transform child in prefab.transform.children)
				Prefab(child.gameObject);
		}

		/// <summary>Runs one frame of `dt` seconds (scaled by Time.timeScale).</summary>
		public static void Frame(float dt)
		{
			Time.frameDelta = dt;
			Time.frameScale = Time.scale;
			Time.elapsed += Time.deltaTime;
			List<AssetBundleRequest> loading = new List<AssetBundleRequest>(requests);
			List<Action> answering = new List<Action>(answers);
			answers.Clear();
			foreach (Action answer in answering)
				answer();
			RunStarts();
			SendAll("FixedUpdate");
			SendAll("Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !co.routine.MoveNext())
					coroutines.Remove(co);
			}
			foreach (Component c in components.ToArray())
			{
				if (c.destroyed || !c.gameObject.activeInHierarchy)
					continue;
				if (c is Animation && ((Animation)c).enabled)
					((Animation)c).Advance(Time.deltaTime);
				else if (c is AudioSource)
					((AudioSource)c).Advance(dt);
			}
			SendAll("LateUpdate");
			foreach (AssetBundleRequest request in loading)
			{
				request.done = true;
				requests.Remove(request);
			}
			foreach (Object o in toDestroy.ToArray())
				Object.DestroyImmediate(o);
			toDestroy.Clear();
			Input.frameTouches = new Touch[0];
			Input.mouseDown = false;
			Input.mouseUp = false;
			Input.keys.Clear();
		}

		public static void Frames(int count, float dt)
		{
			for (int i = 0; i < count; i++)
				Frame(dt);
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.started || !mb.awoken || !Live(mb))
						continue;
					mb.started = true;
					any = true;
					object result = Send(mb, "Start");
					if (result is IEnumerator)
						mb.StartCoroutine((IEnumerator)result);
				}
			}
		}

		static bool Live(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void SendAll(string message)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.started && Live(mb))
					Send(mb, message);
			}
		}

		// Contacts, as physics would report them, to the scripts of both objects.

		public static void Enter(Collider target, Collider other)
		{
			Contact("OnTriggerEnter", target, other);
		}

		public static void Stay(Collider target, Collider other)
		{
			Contact("OnTriggerStay", target, other);
		}

		public static void Exit(Collider target, Collider other)
		{
			Contact("OnTriggerExit", target, other);
		}

		public static void Collide(Collider target, Collider other)
		{
			if (!Touching(target, other))
				return;
			SendObject(target.gameObject, "OnCollisionEnter", new Collision(other));
			SendObject(other.gameObject, "OnCollisionEnter", new Collision(target));
		}

		static bool Touching(Collider a, Collider b)
		{
			return a && b && a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy;
		}

		static void Contact(string message, Collider target, Collider other)
		{
			if (!Touching(target, other))
				return;
			SendObject(target.gameObject, message, other);
			SendObject(other.gameObject, message, target);
		}

		/// <summary>Sends a message to every script on the object, as Unity's SendMessage does.</summary>
		public static void SendObject(GameObject target, string message, object arg)
		{
			foreach (Component c in target.components.ToArray())
				if (!c.destroyed && c.awoken)
					Send(c, message, arg);
		}

		// What the device reports for the next frame.

		public static void Touches(params Touch[] touches)
		{
			Input.frameTouches = touches;
		}

		public static void Mouse(Vector3 position, bool down, bool up)
		{
			Input.mouse = position;
			Input.mouseDown = down;
			Input.mouseUp = up;
		}

		public static void Key(KeyCode key)
		{
			Input.keys.Add(key);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.screenWidth = width;
			Screen.screenHeight = height;
		}

		public static void SetPlatform(RuntimePlatform platform)
		{
			Application.runtimePlatform = platform;
		}

		public static void SetQuality(int level)
		{
			QualitySettings.level = level;
		}

		public static void SetDataPath(string path)
		{
			Application.data = path;
		}

		public static void Seed(int seed)
		{
			Random.source = new System.Random(seed);
		}

		/// <summary>Empties the scene and every engine setting, for a fresh run.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
				go.destroyed = true;
			foreach (Component c in components.ToArray())
				c.destroyed = true;
			gameObjects.Clear();
			components.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			requests.Clear();
			pending.Clear();
			answers.Clear();
			buildDepth = 0;
			sceneLoader = null;
			Debug.log.Clear();
			PlayerPrefs.DeleteAll();
			Time.scale = 1;
			Time.frameScale = 1;
			Time.frameDelta = 0;
			Time.elapsed = 0;
			Input.frameTouches = new Touch[0];
			Input.mouse = Vector3.zero;
			Input.mouseDown = Input.mouseUp = false;
			Input.keys.Clear();
			SetScreen(640, 960);
			SetPlatform(RuntimePlatform.WindowsEditor);
			SetQuality(3);
			AudioListener.paused = false;
			AudioListener.listenerVolume = 1;
			AndroidJavaObject.calls.Clear();
			AndroidJNI.attached = 0;
			Seed(0);
		}

		// Engine internals: waking, activation and messages.

		internal static void Added(Component c)
		{
			if (c.isAsset)
				return;
			if (building)
				pending.Add(c);
			else if (c.gameObject.activeInHierarchy)
				Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken)
				return;
			c.awoken = true;
			Send(c, "Awake");
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
				Send(c, "OnEnable");
		}

		internal static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(root.transform, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
				before[i] = tree[i].activeInHierarchy;
			change();
			if (building || root.isAsset)
				return;
			for (int i = 0; i < tree.Count; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now == before[i])
					continue;
				foreach (Component c in tree[i].components.ToArray())
				{
					if (c.destroyed)
						continue;
					Behaviour b = c as Behaviour;
					if (now && !c.awoken)
						Wake(c);
					else if (c.awoken && b != null && b.enabled)
						Send(c, now ? "OnEnable" : "OnDisable");
				}
			}
		}

		static void Collect(Transform t, List<GameObject> tree)
		{
			tree.Add(t.gameObject);
			foreach (Transform child in t.children)
				Collect(child, tree);
		}

		internal static Type FindType(string className)
		{
			Type found;
			if (types.TryGetValue(className, out found))
				return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type t in assembly.GetTypes())
				{
					if (t.Name == className && typeof(Component).IsAssignableFrom(t))
					{
						types[className] = t;
						return t;
					}
				}
			}
			throw new ArgumentException("No component class named " + className);
		}

		/// <summary>Calls the script's method of that name, of any access level, the most derived one only.</summary>
		internal static object Send(Component c, string message, params object[] args)
		{
			if (!(c is MonoBehaviour))
				return null;
			Type type = c.GetType();
			string key = type.AssemblyQualifiedName + ":" + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == message && m.GetParameters().Length <= args.Length)
						{
							method = m;
							break;
						}
					}
				}
				messages[key] = method;
			}
			if (method == null)
				return null;
			try
			{
				return method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}
	}
}
