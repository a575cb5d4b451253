// Stand-in for the Unity engine's Object.Instantiate (UnityEngine): a deep copy of a hierarchy with its components.
// Like Unity's serializer: new component instances, then the serialized fields (public or [SerializeField]) copied,
// references into the copied hierarchy re-pointed to the copies (arrays and lists too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Material) return new Material((Material)original);
			GameObject src = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			root._transform.lp = position ?? src._transform.position;
			root._transform.lr = rotation ?? src._transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					foreach (FieldInfo f in Fields(pair.Key.GetType()))
						f.SetValue(pair.Value, Copy(f.GetValue(pair.Key), map, 0));
			Register(root);
			Host.Refresh(root, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false) { tag = src.tag, activeSelfField = src.activeSelfField };
			Transform t = go._transform, st = src._transform;
			map[src] = go;
			map[st] = t;
			t.lp = st.lp;
			t.lr = st.lr;
			t.ls = st.ls;
			if (parent != null)
			{
				t.parentField = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st.children) CopyTree(child.go, t, map);
			return go;
		}

		static void Register(GameObject go)
		{
			Host.RegisterObject(go);
			foreach (Component c in go.components) Host.RegisterComponent(c);
			foreach (Transform child in go._transform.children) Register(child.go);
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null in the copy in this stub. Unity's serializer has no null for
			// a serialized array, List or plain serializable class, so the clone gets a new empty
			// instance there instead.
			if (v == null) return null;
			Object o = v as Object;
			if ((object)o != null)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
				return na;
			}
			if (v is IList)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) nl.Add(Copy(item, map, depth));
				return nl;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return v;
			if (depth >= 7) return null;
			object n = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
			return n;
		}

		/// <summary>The fields Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType, true))
						list.Add(f);
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool Serializable(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType)
				return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], false);
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System");
		}
	}
}
