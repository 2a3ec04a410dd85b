using System;
using System.IO;
using System.Globalization;
using UnityEngine;

// The engine's part of a run: loads the first scene, runs the player loop and turns typed commands into
// what the device would send (touches, tilt, frame rate, push notifications).
public static class GameConsole
{
	// Starts the game from the loading scene; DataPath is where the player's data is kept
	public static void Start (string DataPath)
	{
		EngineHost.Reset ();
		Application.persistentDataPath = DataPath;
		Directory.CreateDirectory (DataPath);
		GameScenes.Register ();
		EngineHost.LoadScene ("scene_loading");
	}

	// Runs one command line; show lists the labels that can be seen; false once the game has quit
	public static bool Execute (string Line, TextWriter Out)
	{
		string[] Words = Line.Trim ().Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (Words.Length == 0) return true;
		switch (Words[0])
		{
		case "tap":
			return Touch (Words, Out, true, true);
		case "press":
			return Touch (Words, Out, true, false);
		case "release":
			return Touch (Words, Out, false, true);
		case "drag":
			GameObject Dragged = Find (Words, Out);
			if (Dragged != null && Words.Length >= 4)
			{
				Dragged.SendMessage ("OnDrag", new Vector2 (Number (Words[2]), Number (Words[3])), SendMessageOptions.DontRequireReceiver);
				EngineHost.Frame ();
			}
			return true;
		case "tilt":
			if (Words.Length >= 4) Input.acceleration = new Vector3 (Number (Words[1]), Number (Words[2]), Number (Words[3]));
			return true;
		case "fps":
			if (Words.Length >= 2) EngineHost.FrameRate = Math.Max (1f, Number (Words[1]));
			return true;
		case "notify":
			if (Words.Length >= 3) OneSignal.Deliver (Words[1] + ": " + Words[2], new System.Collections.Generic.Dictionary<string, object> { { Words[1], Words[2] } });
			EngineHost.Frame ();
			return true;
		case "wait":
			if (Words.Length >= 2) EngineHost.Run (Number (Words[1]));
			return true;
		case "show":
			foreach (GameObject Obj in EngineHost.AllObjects ())
			{
				UILabel Label = Obj.GetComponent<UILabel> ();
				if (Label != null && Label.enabled && Obj.activeInHierarchy && Label.finalAlpha > 0.01f && !string.IsNullOrEmpty (Label.text))
				{
					Out.WriteLine (Obj.name + ": " + Label.text.Replace ("\n", " / "));
				}
			}
			return true;
		case "quit":
			EngineHost.Quit ();
			return false;
		default:
			Out.WriteLine ("unknown command: " + Words[0]);
			return true;
		}
	}

	// A finger on NAME: press, click and release as NGUI's event system sends them
	static bool Touch (string[] Words, TextWriter Out, bool Down, bool Up)
	{
		GameObject Target = Find (Words, Out);
		if (Target == null) return true;
		if (Down) Target.SendMessage ("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (Down && Up) Target.SendMessage ("OnClick", SendMessageOptions.DontRequireReceiver);
		if (Up) Target.SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
		EngineHost.Frame ();
		return true;
	}

	static GameObject Find (string[] Words, TextWriter Out)
	{
		GameObject Found = Words.Length >= 2 ? EngineHost.FindActive (Words[1]) : null;
		if (Found == null) Out.WriteLine ("no active object named " + (Words.Length >= 2 ? Words[1] : "?"));
		return Found;
	}

	static float Number (string Text)
	{
		float Value;
		float.TryParse (Text, NumberStyles.Float, CultureInfo.InvariantCulture, out Value);
		return Value;
	}
}
