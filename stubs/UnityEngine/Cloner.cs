// Stand-in for Unity's engine: the copy behind Object.Instantiate. It replaces Unity's serializer:
// a GameObject is copied with its children and components; a script's serialized fields (public
// or [SerializeField], of serializable types) are copied, [Serializable] classes and arrays deeply,
// and references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree for Instantiate in two passes: CopyTree makes every object and
	/// component and records each original-to-copy pair in map, then CopyFields fills the script
	/// fields so that references into the tree go to the copies. plain records copied arrays, lists
	/// and class instances, so that a shared instance is copied only once.
	/// </summary>
	internal class Cloner
	{
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		Dictionary<object, object> plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject CloneGameObject(GameObject original)
		{
			Cloner cloner = new Cloner();
			List<Component> copies = new List<Component>();
			GameObject copy = cloner.CopyTree(original, null, copies);
			copy.name = original.name + "(Clone)";
			copy.transform.localPos = original.transform.position;
			copy.transform.localRot = original.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(cloner.map))
				if (pair.Key is Component && !(pair.Key is Transform))
					cloner.CopyFields(pair.Key, pair.Value, pair.Key.GetType());
			foreach (Component c in copies)
				Host.Added(c);
			return copy;
		}

		internal static Object CloneAsset(Object original)
		{
			if (original is Material)
				return ((Material)original).CopyMaterial();
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			new Cloner().CopyFields(original, copy, original.GetType());
			return copy;
		}

		GameObject CopyTree(GameObject original, Transform parent, List<Component> copies)
		{
			GameObject copy = new GameObject(original.name, false);
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.activeSelf = original.activeSelf;
			map[original] = copy;
			foreach (Component c in original.components)
			{
				if (c.destroyed)
					continue;
				Component made = c is Transform ? new Transform() : (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				map[c] = made;
				if (!(made is Transform))
					copies.Add(made);
			}
			Transform t = copy.transform;
			t.localPos = original.transform.localPos;
			t.localRot = original.transform.localRot;
			t.localScl = original.transform.localScl;
			t.parentTransform = parent;
			if (parent != null)
				parent.children.Add(t);
			foreach (Transform child in original.transform.children)
				CopyTree(child.gameObject, t, copies);
			return copy;
		}

		void CopyFields(object from, object to, Type type)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!engine && !Serialized(f))
						continue;
					object value = f.GetValue(from);
					if (value == null && !engine && SerializableClass(f.FieldType))
						value = Activator.CreateInstance(f.FieldType);
					f.SetValue(to, Copy(value, engine, 0));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			// Only public fields count here, so a private field marked [SerializeField] is not
			// copied, unlike Unity, which copies it.
			return f.IsPublic && SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false))) || SerializableClass(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
				&& t.Assembly != typeof(object).Assembly;
		}

		object Copy(object value, bool engine, int depth)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return value;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value is Delegate || depth > 7)
				return engine ? value : null;
			object done;
			if (!value.GetType().IsValueType && plain.TryGetValue(value, out done))
				return done;
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				plain[value] = array;
				for (int i = 0; i < source.Length; i++)
					array.SetValue(Copy(source.GetValue(i), engine, depth + 1), i);
				return array;
			}
			if (value is IList && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				plain[value] = list;
				foreach (object item in (IList)value)
					list.Add(Copy(item, engine, depth + 1));
				return list;
			}
			if (type.Assembly == typeof(object).Assembly && !type.IsValueType)
				return engine ? value : null;
			object copy = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
			if (!type.IsValueType)
				plain[value] = copy;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(copy, Copy(f.GetValue(value), engine, depth + 1));
			return copy;
		}
	}
}
