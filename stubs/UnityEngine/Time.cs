// Stand-in for the Unity engine (UnityEngine): Time, advanced by Engine.Step
namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		static float scaledDelta;

		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float unscaledTime { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledTime += dt;
			scaledDelta = dt * timeScale;
			time += scaledDelta;
		}

		internal static void Reset()
		{
			time = unscaledTime = scaledDelta = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			inFixedStep = false;
		}
	}
}
