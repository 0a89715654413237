// Stand-in for Unity's engine: UnityEngine.Object, the base of every engine object. It replaces
// Unity's native object table: a destroyed object compares equal to null, FindObjectsOfType
// searches the live scene, Instantiate copies and Destroy removes.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		/// <summary>Prefabs and placeholder assets: never found in the scene, never sent messages.</summary>
		internal bool isAsset;
		string objectName = "";

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>Live objects of the type on active GameObjects, in creation order, in an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type))
			{
				foreach (GameObject go in Host.gameObjects)
					if (!go.destroyed && go.activeInHierarchy)
						found.Add(go);
			}
			else
			{
				foreach (Component c in Host.components)
					if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
						found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject)
				return Cloner.CloneGameObject((GameObject)original);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = Cloner.CloneGameObject(c.gameObject);
				return copy.components[c.gameObject.components.IndexOf(c)];
			}
			Object asset = Cloner.CloneAsset(original);
			asset.name = original.name + "(Clone)";
			return asset;
		}

		/// <summary>Destroys at the end of the frame.</summary>
		public static void DestroyObject(Object obj)
		{
			if (!IsNull(obj) && !Host.toDestroy.Contains(obj))
				Host.toDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject)
				((GameObject)obj).DestroyTree();
			else if (obj is Component)
				((Component)obj).DestroyComponent();
			else
				obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			DestroyImmediate(obj);
		}
	}
}
