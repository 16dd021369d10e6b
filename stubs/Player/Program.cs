// Stand-in for the Unity player's start: runs the game and reads the player's input as typed commands.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string server = null;
		RuntimePlatform platform = RuntimePlatform.Android;
		string dataPath = null;
		// The Facebook SDK's example scene in place of the game.
		bool example = Array.IndexOf(args, "--example") >= 0;
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--server") server = args[i + 1];
			if (args[i] == "--platform") platform = Player.ParsePlatform(args[i + 1]);
			if (args[i] == "--data") dataPath = args[i + 1];
		}

		using (Player player = new Player(server, platform, dataPath))
		{
			Console.WriteLine("server: " + player.ServerUrl);
			Console.WriteLine("data:   " + player.PersistentDataPath);
			Console.WriteLine("commands: send <object path> <method> [arg] | type <object path> <text or slider 0..1> | back | wait <seconds> | show [object path] | quit  (path: a/b/name[n])");
			player.Start(example ? "FacebookExample" : "0_logo");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string output = player.Do(line);
				if (output == null) break;
				if (output.Length > 0) Console.WriteLine(output);
				// The game quit (Application.Quit).
				if (Engine.QuitRequested) break;
			}
		}
		return 0;
	}
}
