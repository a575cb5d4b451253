// Stand-in for the Unity engine's Random (UnityEngine): one seedable generator; the UNITY_RANDOM_SEED setting fixes the seed.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int _seed;
		static System.Random rng;

		static Random() { Reseed(); }

		internal static void Reseed()
		{
			int s;
			seed = int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out s) ? s : Environment.TickCount;
		}

		public static int seed
		{
			get { return _seed; }
			set { _seed = value; rng = new System.Random(value); }
		}

		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>Max is exclusive, and a max not above min gives min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}
}
