// The start: does the engine's part of running the app. Starts the server stand-in on loopback (unless GAME_SERVER_URL
// points elsewhere), plays the first scene (Splash_Screen or the one named) and runs the commands of the script file or stdin.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string first = args.Length > 0 ? args[0] : "Splash_Screen";
		TextReader commands = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
		using (var session = new HostSession())
		{
			session.Start(first);
			string line;
			while (!StandIn.QuitRequested && (line = commands.ReadLine()) != null)
			{
				string reply = session.Run(line);
				if (!string.IsNullOrEmpty(reply)) Console.WriteLine(reply);
			}
		}
		return 0;
	}
}
