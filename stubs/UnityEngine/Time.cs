// Stand-in for the Unity engine: Time, advanced by EngineHost.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledTimeD, fixedTimeD;
		internal static float deltaTimeField;
		internal static bool inFixedStep;
		static float timeScaleField = 1f;

		// Inside FixedUpdate deltaTime is the fixed step, as in Unity.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeField; } }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return inFixedStep ? (float)fixedTimeD : (float)timeD; } }
		public static int frameCount { get; internal set; }
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return timeScaleField; }
			set { timeScaleField = value < 0f ? 0f : value; }
		}

		/// <summary>
		/// Not part of Unity's Time: puts every field back to its starting value, settable ones
		/// included.
		/// </summary>
		internal static void ResetState()
		{
			timeD = unscaledTimeD = fixedTimeD = 0;
			deltaTimeField = unscaledDeltaTime = 0f;
			inFixedStep = false;
			timeScaleField = 1f;
			frameCount = 0;
			maximumDeltaTime = 0.3333333f;
			fixedDeltaTime = 0.02f;
		}
	}
}
