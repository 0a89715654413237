// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour. They replace Unity's
// component lookup (by type, interface or class name, in children), the `enabled` switch with its
// OnEnable/OnDisable messages, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return owner.tag == tag;
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.Find(type);
		}

		public Component GetComponent(string type)
		{
			return owner.Find(type);
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			Collect(transform, type, false, found, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			Component c = GetComponentInChildren(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(transform, typeof(T), includeInactive, found, false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
				result[i] = (T)(object)found[i];
			return result;
		}

		static void Collect(Transform t, Type type, bool includeInactive, List<Component> found, bool firstOnly)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
					if (firstOnly)
						return;
				}
			}
			foreach (Transform child in t.children)
			{
				Collect(child, type, includeInactive, found, firstOnly);
				if (firstOnly && found.Count > 0)
					return;
			}
		}

		public Animation animation
		{
			get { return (Animation)owner.Find(typeof(Animation)); }
		}

		public Camera camera
		{
			get { return (Camera)owner.Find(typeof(Camera)); }
		}

		public Collider collider
		{
			get { return (Collider)owner.Find(typeof(Collider)); }
		}

		public Renderer renderer
		{
			get { return (Renderer)owner.Find(typeof(Renderer)); }
		}

		public Rigidbody rigidbody
		{
			get { return (Rigidbody)owner.Find(typeof(Rigidbody)); }
		}

		internal void DestroyComponent()
		{
			// Destroying a Transform silently does nothing here; Unity refuses it and logs an
			// error telling you to destroy the GameObject instead.
			if (this is Transform)
				return;
			Remove(owner.activeInHierarchy);
			owner.components.Remove(this);
		}

		internal void Remove(bool wasActive)
		{
			if (destroyed)
				return;
			Behaviour b = this as Behaviour;
			if (awoken && wasActive && b != null && b.enabled)
				Host.Send(this, "OnDisable");
			if (awoken)
				Host.Send(this, "OnDestroy");
			destroyed = true;
			Host.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && !destroyed && owner.activeInHierarchy && !Host.building)
					Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public bool useGUILayout
		{
			get { return true; }
			// Writes are ignored and the flag always reads true here; in Unity the flag can be
			// turned off.
			set { }
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>Runs the body up to its first yield now, then a step a frame after Update.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.routine = routine;
			co.owner = this;
			// What the routine yields is never read, so each yield lasts one frame here, unlike
			// Unity, which waits on yielded instructions and nested coroutines.
			if (routine.MoveNext())
				Host.coroutines.Add(co);
			return co;
		}
	}
}
