// Test helper: gives each test a fresh engine and a fresh game state (statics and messenger tables
// as they were at start), since Unity would start each run in a new player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
	static Dictionary<FieldInfo, object> initial;

	/// <summary>Messenger tables are per type argument; these are the ones the scripts use.</summary>
	static readonly Type[] messengers = {
		typeof(Messenger), typeof(Messenger<int>), typeof(Messenger<bool>), typeof(Messenger<float>),
		typeof(Messenger<string>), typeof(Messenger<ComicMenu>), typeof(Messenger<bool, bool>),
		typeof(Messenger<string, string>), typeof(Messenger<int, MarkSet.MarkLayer>),
	};

	protected Game()
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			List<Type> types = new List<Type>(messengers);
			types.AddRange(typeof(SharedInfo).Assembly.GetTypes());
			types.AddRange(typeof(GameCenterBinding).Assembly.GetTypes());
			foreach (Type t in types)
			{
				if (t.IsGenericTypeDefinition)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly)
						initial[f] = f.GetValue(null);
			}
		}
		Host.Reset();
		Host.echo = false;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		foreach (KeyValuePair<FieldInfo, object> pair in initial)
		{
			object value = pair.Value;
			if (value is Array)
				value = ((Array)value).Clone();
			else if (value is IDictionary || value is IList)
				value = Activator.CreateInstance(value.GetType());
			else if (value != null && !value.GetType().IsValueType && !(value is string) && pair.Key.FieldType.GetConstructor(Type.EmptyTypes) != null && !(value is UnityEngine.Object))
				value = Activator.CreateInstance(value.GetType());
			pair.Key.SetValue(null, value);
		}
	}

	public void Dispose()
	{
		Host.Reset();
	}

	/// <summary>A GameObject with the components, as a scene would hold it.</summary>
	protected static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	protected static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	protected static bool Logged(string line)
	{
		return Host.log.Contains(line);
	}

	/// <summary>
	/// The fader set: the persistent loader with its camera, listener, transition event, gate and
	/// the asset-bundle queue it polls.
	/// </summary>
	protected static LoadingFader BuildFader()
	{
		RomperEvent transition = Add<RomperEvent>("Transition");
		transition.lifeLength = 1;
		transition.repeatable = true;
		transition.updateLayer = UpdateLayer.UI;
		LoadingTransition gate = Add<LoadingTransition>("Gate");
		gate.myEvent = transition;
		Add<GenericAssetBundleLoader>("AssetBundles");
		GameObject root = new GameObject("FaderRoot");
		LoadingFader fader = Add<LoadingFader>("Fader");
		fader.transform.parent = root.transform;
		fader.menu = 1;
		fader.shared = 2;
		fader.loadName = fader.gameObject.AddComponent<TextMesh>();
		fader.myCamera = fader.gameObject.AddComponent<Camera>();
		fader.myListener = fader.gameObject.AddComponent<AudioListener>();
		fader.transition = transition;
		fader.gate = gate;
		return fader;
	}

	/// <summary>A level root: LevelSettings with the update loop, tints and touch input.</summary>
	protected static LevelSettings BuildLevel(string name, bool gameOn)
	{
		LevelSettings level = Add<LevelSettings>(name);
		level.gameOn = gameOn;
		level.gameObject.AddComponent<CentralUpdate>().zeroFrameStart = 0;
		level.gameObject.AddComponent<TintGroupManager>();
		level.gameObject.AddComponent<HumanInteraction>();
		return level;
	}

	/// <summary>Scene 2 is the shared scene (SharedSettings and the player's animation); any other is a bare level root.</summary>
	protected static void SharedAndLevelScenes(int index)
	{
		if (index == 2)
		{
			SharedSettings shared = Add<SharedSettings>("Shared");
			shared.levelLoadWait = new GameObject("Wait").AddComponent<AssetBundleWait>();
			// The shared player's animation, which a pause freezes; the player itself stays out.
			GameObject rig = new GameObject("PlayerRig");
			rig.active = false;
			shared.playerAnimation = rig.AddComponent<CharacterAnimation>();
			shared.playerAnimation.anim = rig.AddComponent<Animation>();
		}
		else
			BuildLevel("Level " + index, false);
	}

	protected static void Touch(TouchPhase phase, float x, float y)
	{
		Host.Touches(new Touch(0, phase, new Vector2(x, y), Vector2.zero));
		Host.Frame(0.05f);
	}

	/// <summary>Runs frames until the condition holds, at most `limit` of them.</summary>
	protected static void RunUntil(System.Func<bool> done, int limit, float dt)
	{
		for (int i = 0; i < limit && !done(); i++)
			Host.Frame(dt);
		Assert.True(done(), "condition not reached in " + limit + " frames");
	}

	/// <summary>
	/// "Base": the update loop, the level root and the gating that starts the statistics tracker
	/// on the first frame. Call inside Host.Build.
	/// </summary>
	protected static VerticalGating BuildBase(VerticalGating.GateType gateType, bool gameOn)
	{
		Add<CentralUpdate>("Loop").zeroFrameStart = 0;
		Add<LevelSettings>("Level").gameOn = gameOn;
		VerticalGating gating = Add<VerticalGating>("Gating");
		gating.gateType = gateType;
		return gating;
	}

	/// <summary>
	/// The player stand-in: a NinjaController that never wakes, whose isGrip the test toggles.
	/// </summary>
	protected static NinjaController PlayerStandIn()
	{
		GameObject go = new GameObject("PlayerStandIn");
		go.active = false;
		NinjaController player = go.AddComponent<NinjaController>();
		SharedInfo.mainPlayerController = player;
		return player;
	}

	/// <summary>
	/// The menu input set: the touch input (its update loop is `loop`, or a new one) and a UI
	/// camera with an active broker. Call inside Host.Build, after the buttons.
	/// </summary>
	protected static Camera MenuInput(bool withLoop)
	{
		GameObject loop = new GameObject("Input");
		if (withLoop)
			loop.AddComponent<CentralUpdate>().zeroFrameStart = 0;
		loop.AddComponent<HumanInteraction>();
		Camera cam = Add<Camera>("UICam");
		cam.gameObject.AddComponent<InterfaceBroker>().isActive = true;
		return cam;
	}

	/// <summary>A button: a box collider the broker can hit, with a UserInterfaceTouch.</summary>
	protected static GameObject Button(string name, Vector3 position)
	{
		GameObject go = Make(name, typeof(BoxCollider), typeof(UserInterfaceTouch));
		go.transform.position = position;
		return go;
	}

	/// <summary>A tap on the object's screen point: a touch Began, then Ended, a frame each.</summary>
	protected static void Tap(Camera cam, Component target)
	{
		Vector3 p = cam.WorldToScreenPoint(target.transform.position);
		Touch(TouchPhase.Began, p.x, p.y);
		Touch(TouchPhase.Ended, p.x, p.y);
	}

	/// <summary>A data file shipped under data/, handed to its TextAsset as the inspector would.</summary>
	protected static TextAsset Shipped(string file)
	{
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!File.Exists(Path.Combine(dir.FullName, "data", file)))
			dir = dir.Parent;
		return new TextAsset(File.ReadAllText(Path.Combine(dir.FullName, "data", file)));
	}

	/// <summary>A portal gate at height y: passing through it completes it, with its own spawn point.</summary>
	protected static Gate Portal(float y)
	{
		Gate g = Add<Gate>("Gate" + y);
		g.transform.position = new Vector3(0, y, 0);
		g.leftGate = g.rightGate = g.transform;
		g.offswitch = g.gameObject.AddComponent<OffSwitch>();
		g.magnets = new Collider[0];
		g.meshSwaps = new MeshSwap[0];
		g.isPortal = true;
		g.portalParticle = g.gameObject.AddComponent<ParticleEmitter>();
		g.portalCollider = g.gameObject.AddComponent<BoxCollider>();
		g.spawnPoint = Add<SpawnPoint>("Spawn" + y);
		return g;
	}

	/// <summary>
	/// The tracker's clock starts when the player grips and lets go; then `seconds` pass in half
	/// seconds.
	/// </summary>
	protected static void Climb(NinjaController player, float seconds)
	{
		player.isGrip = true;
		Host.Frame(0.25f);
		player.isGrip = false;
		Host.Frame(0.25f);
		for (int i = 0; i < seconds * 2; i++)
			Host.Frame(0.5f);
	}

	/// <summary>Makes a portal the time trial's end gate, with the grip it locks once the trial is over.</summary>
	protected static void EndTrial(Gate gate)
	{
		Gripable grip = Add<Gripable>("Grip");
		grip.transform.parent = gate.transform;
		grip.gripHold = grip.transform;
		gate.leftGate = gate.rightGate = grip.transform;
		gate.endTimeTrail = true;
	}
}
