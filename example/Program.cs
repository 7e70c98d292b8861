// The game's host: `dotnet run --project example`, then type commands (click, key, hold, type,
// wait, show, quit); after each one the screen is shown.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		EngineHost.EchoLogs = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
		Host.Start(Path.Combine(Host.Root, ".run"));
		Console.Write(Host.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			bool more;
			try { more = Host.Execute(line); }
			catch (ArgumentException e) { Console.WriteLine(e.Message); continue; }
			Console.Write(Host.Show());
			if (!more) break;
		}
	}
}
