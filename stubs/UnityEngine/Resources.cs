// Stand-in for the Unity engine's Resources (UnityEngine): objects the host registers by path, else PNG files under the
// Resources folder (setting UNITY_RESOURCES; default <app dir>/Resources) loaded as Texture2D.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(), loaded = new Dictionary<string, Object>();

		/// <summary>Makes the object loadable by path (a GameObject becomes a prefab).</summary>
		public static void Register(string path, Object o)
		{
			if (o is GameObject) Host.Prefab((GameObject)o);
			registered[path] = o;
		}

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o) || loaded.TryGetValue(path, out o)) return o;
			string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Path.Combine(root, path + ".png");
			if (!File.Exists(file)) return null;
			o = Texture2D.FromPng(File.ReadAllBytes(file), Path.GetFileName(path));
			loaded[path] = o;
			return o;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		internal static void Clear()
		{
			registered.Clear();
			loaded.Clear();
		}
	}
}
