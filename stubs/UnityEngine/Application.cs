// Stand-in for the Unity engine's Application, Screen, SleepTimeout and Handheld (UnityEngine).
namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(int index) { Host.ScheduleLoad(index); }
		public static int loadedLevel { get { return Host.loadedLevel; } }
		/// <summary>Sets Host.quitRequested and sends OnApplicationQuit.</summary>
		public static void Quit() { Host.Quit(); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}
}
