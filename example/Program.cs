using System;
using System.IO;

// Starts the game and reads one command a line from standard input (see README). The player's data
// is kept in the folder given with --data, else in the user's local application data.
public static class Program
{
	public static void Main (string[] Args)
	{
		string DataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "FlightGame");
		int DataArg = Array.IndexOf (Args, "--data");
		if (DataArg >= 0 && DataArg + 1 < Args.Length) DataPath = Args[DataArg + 1];

		GameConsole.Start (DataPath);
		string Line;
		while ((Line = Console.ReadLine ()) != null)
		{
			if (!GameConsole.Execute (Line, Console.Out)) return;
		}
		GameConsole.Execute ("quit", Console.Out);
	}
}
