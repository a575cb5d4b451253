// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): kept in a text file (setting UNITY_PREFS_FILE; default
// ./PlayerPrefs.txt), read on first use and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PREFS_FILE");
				return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p;
			}
		}

		static Dictionary<string, object> Prefs { get { if (prefs == null) Reload(); return prefs; } }

		/// <summary>Reads the file again (tests use it to stand in for a restart).</summary>
		public static void Reload()
		{
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), v = Unescape(f[2]);
				if (f[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else prefs[key] = v;
			}
		}

		internal static void Unload() { prefs = null; }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string path = FilePath, dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString());
			File.Move(temp, path, true);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			object old;
			if (Prefs.TryGetValue(key, out old) && Equals(old, value)) return;
			Prefs[key] = value;
			// Every change is written to the file at once here; Unity keeps changes in memory and
			// writes them when Save is called or the application quits.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
	}
}
