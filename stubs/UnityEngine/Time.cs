// Stand-in for the Unity engine's Time: a clock advanced by the stand-in's frame loop, not by the wall.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get; private set; }
		internal static int frameCount { get; private set; }

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}

		internal static void BeginFrame(float unscaledDelta)
		{
			frameCount++;
			realtimeSinceStartup += unscaledDelta;
			deltaTime = unscaledDelta * timeScale;
			time += deltaTime;
		}
	}
}
