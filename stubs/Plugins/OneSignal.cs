// Stand-in for the OneSignal push-notification plug-in: keeps the handler, tags, subscription and
// vibration the game gives it; Deliver (the host's `notify` command) hands one to the handler.
using System.Collections.Generic;

public static class OneSignal {
	public delegate void NotificationReceived(string Message, Dictionary<string, object> AdditionalData, bool IsActive);

	public static NotificationReceived Handler;
	public static Dictionary<string, string> Tags = new Dictionary<string, string>();
	public static bool Subscribed = true;
	public static bool VibrateEnabled = true;

	public static void Init(string AppID, string GoogleProjectNumber, NotificationReceived Handler) {
		OneSignal.Handler = Handler;
	}

	public static void SendTag(string Key, string Value) { Tags[Key] = Value; }

	public static void SetSubscription(bool Enabled) { Subscribed = Enabled; }

	public static void EnableVibrate(bool Enabled) { VibrateEnabled = Enabled; }

	public static void EnableSound(bool Enabled) { }

	/// <summary>
	/// A notification arrives while the app runs; false when no handler was given yet.
	/// </summary>
	public static bool Deliver(string Message, Dictionary<string, object> Data) {
		if(Handler == null) return false;
		Handler(Message, Data, true);
		return true;
	}
}
