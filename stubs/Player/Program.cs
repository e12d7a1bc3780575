// Stand-in for the Unity player: the start of the game here. It plays the engine player's part (see Host.cs)
// and takes a user's commands, one a line, from standard input.
// dotnet run --project stubs/Player -- [--host URL] [--data DIR] [SCENE]
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string host = Host.DefaultHost, data = Path.Combine(Path.GetTempPath(), "game-player"), scene = Host.FirstScene;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--host" && i + 1 < args.Length) host = args[++i];
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else scene = args[i];
			}
			var game = new Host(Console.Out);
			game.Boot(host, data, scene);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				try { game.Command(line); }
				catch (Exception e) { Console.WriteLine("! " + e.Message); }
				if (!UnityEngine.Application.QuitRequested) continue;
				Console.WriteLine("[quit] the game asked to quit");
				break;
			}
			return 0;
		}
	}
}
