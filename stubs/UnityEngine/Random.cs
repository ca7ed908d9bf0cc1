// Stand-in for the Unity engine (UnityEngine): Random (seedable, so tests can repeat a run)
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		/// <summary>
		/// The same seed gives other numbers than Unity's.
		/// </summary>
		static System.Random s_Rng = new System.Random(s_Seed);

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Rng = new System.Random(seed);
		}

		public static int seed { get { return s_Seed; } set { InitState(value); } }

		// [0, 1], both ends included as in Unity
		public static float value { get { return (float)(s_Rng.Next(int.MaxValue) / (double)(int.MaxValue - 1)); } }

		// max excluded; max <= min gives min
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }

		// both ends included
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
