// Stand-in for the Unity engine's Time (UnityEngine): simulated time, advanced 1/60 s a frame by the Host.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.dt; } }
		public static float time { get { return (float)Host.now; } }
		public static int frameCount { get { return Host.frame; } }
	}
}
