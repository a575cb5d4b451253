// Stand-in for the Unity engine's Debug and Gizmos (UnityEngine): logs print to the console, drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message)
		{
			Host.errors.Add(message == null ? "Null" : message.ToString());
			Console.WriteLine("Error: " + message);
		}
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
