// Stand-in for the Unity engine: Application, Debug and the device settings (Screen, QualitySettings,
// Input, LayerMask), all plain static state that the host may set and EngineHost.Reset restores.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public enum ThreadPriority { Low = 0, Normal = 2 }

	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		static readonly string defaultPersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");
		static string persistentDataPathField = defaultPersistentDataPath;

		// The folder exists whenever it is asked for, as on a device.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentDataPathField);
				return persistentDataPathField;
			}
			set { persistentDataPathField = value; }
		}

		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

		// Every address OpenURL was asked to open, in order.
		public static readonly List<string> OpenedURLs = new List<string>();

		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void ResetState()
		{
			logMessageReceived = null;
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.Normal;
			OpenedURLs.Clear();
		}
	}

	// Writes each message to standard error with its level and raises Application.logMessageReceived.
	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning, ""); }
		public static void LogError(object message) { Write(message, LogType.Error, System.Environment.StackTrace); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error, System.Environment.StackTrace); }
		public static void LogException(System.Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? ""); }
		public static void LogException(System.Exception exception, Object context) { LogException(exception); }

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			System.Console.Error.WriteLine(type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
			Application.RaiseLog(text, stackTrace, type);
		}
	}

	// The device's screen; the host may set width, height and dpi.
	public static class Screen
	{
		public static int width { get; set; }
		public static int height { get; set; }
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; }

		static Screen() { ResetState(); }

		internal static void ResetState()
		{
			width = 1280;
			height = 720;
			dpi = 320f;
			orientation = ScreenOrientation.LandscapeLeft;
			autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class QualitySettings
	{
		static int level = DefaultLevel;
		const int DefaultLevel = 2;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
		public static int GetQualityLevel() { return level; }

		internal static void ResetState() { level = DefaultLevel; }
	}

	public static class Input
	{
		// A device lying flat, screen up.
		internal static readonly Vector3 DefaultAcceleration = new Vector3(0f, 0f, -1f);

		// The accelerometer reading, set by the host.
		public static Vector3 acceleration { get; set; } = DefaultAcceleration;
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int value) { return new LayerMask { mask = value }; }

		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };

		// Each new layer name gets the next free index, up to 31; after that -1, as for an unknown name.
		public static int NameToLayer(string layerName)
		{
			if (layers.TryGetValue(layerName, out int index)) return index;
			if (layers.Count > 31) return -1;
			layers[layerName] = layers.Count;
			return layers.Count - 1;
		}

		internal static void ResetState()
		{
			layers.Clear();
			layers["Default"] = 0;
		}
	}
}
