using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Starts the game the way the example does, in a folder of its own, and drives it with typed commands.
public sealed class GameRun : IDisposable
{
	public readonly string DataPath;

	public GameRun (string DataPath = null)
	{
		this.DataPath = DataPath ?? Path.Combine (Path.GetTempPath (), "flightgame-test-" + Guid.NewGuid ().ToString ("N"));
		GameConsole.Start (this.DataPath);
	}

	// Runs the commands and returns what they printed
	public string Run (params string[] Lines)
	{
		StringWriter Out = new StringWriter ();
		foreach (string Line in Lines)
		{
			GameConsole.Execute (Line, Out);
		}
		return Out.ToString ();
	}

	// Starts the game and waits until the intro screen is up
	public static GameRun Started (string DataPath = null)
	{
		GameRun Game = new GameRun (DataPath);
		Game.Run ("wait 5");
		return Game;
	}

	// A started game whose trainer has done its training and whose Plane is owned and trained (plus any
	// other setup), flying Level with Plane as tapped through level select and plane select
	public static GameRun Flying (int Level = 1, int Plane = 0, Action<SaveDataManager> Setup = null)
	{
		GameRun Game = Started ();
		SaveDataManager Save = SaveDataManager.Instance;
		Save.PlaneInfo[0].HasCompletedTraining = true;
		Save.PlaneInfo[Plane].IsOwned = Save.PlaneInfo[Plane].HasCompletedTraining = true;
		if (Setup != null) Setup (Save);
		Game.Run ("tap Popup_Message", "tap Btn_Play", "wait 1", "tap Level_" + Level, "tap PlaneIcon_" + Plane, "tap Btn_Fly", "wait 3");
		Assert.Equal (LevelManager.PlayerLevelStates.Ingame, LevelManager.Instance.ActiveLevelState);
		return Game;
	}

	public static bool IsOpen (MenuScreenManager.ScreenNames Name)
	{
		return GameScenes.Screen (Name).activeSelf;
	}

	public GameObject Find (string Name)
	{
		return EngineHost.FindActive (Name);
	}

	public void Dispose ()
	{
		EngineHost.Reset ();
	}
}
