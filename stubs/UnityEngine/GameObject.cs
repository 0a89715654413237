// Stand-in for Unity's engine: GameObject, the scene object that holds components. It replaces
// Unity's native component list, activation (Unity 4's `active` and SetActiveRecursively) and
// destruction of a whole hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		string tagName = "Untagged";
		int layerIndex;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Host.gameObjects.Add(this);
			Attach(new Transform());
		}

		/// <summary>For copies and placeholder assets: no Transform is added yet.</summary>
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			if (!asset)
				Host.gameObjects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		/// <summary>Set by the host, as a scene would hold it.</summary>
		public string tag
		{
			get { return tagName; }
			// Any string is stored here; Unity throws for a tag that is not defined in the
			// project's tag list.
			set { tagName = value; }
		}

		public int layer
		{
			get { return layerIndex; }
			// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error
			// otherwise.
			set { layerIndex = value; }
		}

		internal bool activeInHierarchy
		{
			get
			{
				if (!activeSelf || destroyed)
					return false;
				Transform parent = transform.parentTransform;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>Unity 4: reads whether it is active in the scene; setting it activates this object only.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { Host.ChangeActivation(this, delegate { activeSelf = value; }); }
		}

		public void SetActiveRecursively(bool state)
		{
			Host.ChangeActivation(this, delegate { SetTree(transform, state); });
		}

		static void SetTree(Transform t, bool state)
		{
			t.gameObject.activeSelf = state;
			foreach (Transform child in t.children)
				SetTree(child, state);
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.owner = this;
			component.isAsset = isAsset;
			components.Add(component);
			if (!isAsset)
				Host.components.Add(component);
			return component;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (Find(required.type) == null)
					AddComponent(required.type);
			Component c = Attach((Component)Activator.CreateInstance(componentType));
			Host.Added(c);
			return c;
		}

		public Component AddComponent(string className)
		{
			return AddComponent(Host.FindType(className));
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component Find(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		internal Component Find(string className)
		{
			foreach (Component c in components)
			{
				if (c.destroyed)
					continue;
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == className)
						return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			Component c = Find(typeof(T));
			return c == null ? default(T) : (T)(object)c;
		}

		public Component GetComponent(string type)
		{
			return Find(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return transform.GetComponentsInChildren<T>();
		}

		public AudioSource audio
		{
			get { return (AudioSource)Find(typeof(AudioSource)); }
		}

		public Collider collider
		{
			get { return (Collider)Find(typeof(Collider)); }
		}

		public Renderer renderer
		{
			get { return (Renderer)Find(typeof(Renderer)); }
		}

		internal void DestroyTree()
		{
			if (destroyed)
				return;
			bool wasActive = activeInHierarchy;
			Transform parent = transform.parentTransform;
			if (parent != null)
				parent.children.Remove(transform);
			transform.parentTransform = null;
			DestroyContents(wasActive);
		}

		void DestroyContents(bool wasActive)
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyContents(wasActive && child.gameObject.activeSelf);
			for (int i = components.Count - 1; i >= 0; i--)
				components[i].Remove(wasActive);
			destroyed = true;
			Host.gameObjects.Remove(this);
		}
	}
}
