// Stand-in for the Unity engine's script messaging (UnityEngine): finds Awake/Update/... and named methods by reflection, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ScriptInfo
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, ScriptInfo> cache = new Dictionary<Type, ScriptInfo>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();

		public MethodInfo awake, start, update, fixedUpdate, lateUpdate, onEnable, onDisable, onDestroy, onTriggerEnter, onTriggerExit, onAnimatorMove;

		public static ScriptInfo Get(Type t)
		{
			ScriptInfo info;
			if (cache.TryGetValue(t, out info)) return info;
			info = new ScriptInfo
			{
				awake = Find(t, "Awake", null), start = Find(t, "Start", null), update = Find(t, "Update", null),
				fixedUpdate = Find(t, "FixedUpdate", null), lateUpdate = Find(t, "LateUpdate", null),
				onEnable = Find(t, "OnEnable", null), onDisable = Find(t, "OnDisable", null), onDestroy = Find(t, "OnDestroy", null),
				onTriggerEnter = Find(t, "OnTriggerEnter", typeof(Collider)), onTriggerExit = Find(t, "OnTriggerExit", typeof(Collider)),
				onAnimatorMove = Find(t, "OnAnimatorMove", null),
			};
			cache[t] = info;
			return info;
		}

		/// <summary>The most derived method of that name taking no argument (arg null) or one argument of type arg.</summary>
		static MethodInfo Find(Type t, string name, Type arg)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == arg) return m;
				}
			return null;
		}

		/// <summary>
		/// A method to receive a message with this value: the overload whose parameter takes the value, else one without
		/// parameters (private and base-class methods too).
		/// </summary>
		public static MethodInfo Message(Type t, string name, object value)
		{
			Type vt = value == null ? null : value.GetType();
			MethodInfo found;
			if (messages.TryGetValue((t, name, vt), out found)) return found;
			MethodInfo none = null, one = null;
			for (Type s = t; s != null && s != typeof(Object); s = s.BaseType)
				foreach (MethodInfo m in s.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(vt))) one = m;
				}
			found = value == null ? none ?? one : one ?? none;
			messages[(t, name, vt)] = found;
			return found;
		}
	}
}
