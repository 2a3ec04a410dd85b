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

	public GameObject Find (string Name)
	{
		return EngineHost.FindActive (Name);
	}

	public void Dispose ()
	{
		EngineHost.Reset ();
	}
}
