// Each test runs in a fresh load of the game's assemblies (the game keeps static state), on a fresh
// world with its own temporary data folders, and fails on any exception the game logs.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	class Fresh : AssemblyLoadContext
	{
		static readonly string[] own = { "Tests", "Example", "Assembly-CSharp", "UnityEngine" };

		public Fresh() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}

	// The working folder of the running test: its Assets copy and its saves.
	public static string Work;

	// Runs a static lambda in a fresh load of the game; a given folder is kept for a later run.
	public static void Run(Action body, string work = null)
	{
		Fresh context = new Fresh();
		try
		{
			Type game = context.LoadFromAssemblyName(typeof(Game).Assembly.GetName()).GetType("Game");
			game.GetMethod("RunHere", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { body.Method.MetadataToken, work });
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally { context.Unload(); }
	}

	public static string NewFolder()
	{
		return Directory.CreateTempSubdirectory("game-test").FullName;
	}

	static void RunHere(int token, string work)
	{
		MethodBase body = typeof(Game).Module.ResolveMethod(token);
		Work = work ?? NewFolder();
		try
		{
			body.Invoke(body.IsStatic ? null : Activator.CreateInstance(body.DeclaringType, true), null);
			Assert.DoesNotContain(EngineHost.Errors, e => e.StartsWith("Exception"));
		}
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		finally { if (work == null) Directory.Delete(Work, true); }
	}

	public static void Start()
	{
		Host.Start(Work);
	}

	// From the title screen through the main menu's Play to the level selection.
	public static void OpenLevelSelection()
	{
		Host.Press("Return");
		Host.Click("btnLevelSelect");
	}

	// Play on the level selection (on the given level, if any), holding to skip a story cutscene that
	// comes first.
	public static void Play(string level = null)
	{
		if (level != null) Host.Click(level);
		Host.Click("btnPlay");
		if (Host.ActiveScreen == UIScreens.Cutscene) Host.Hold("contextAction", 1.2f);
		Host.Wait(3);
	}

	// The win: reaching the target is player code, not in this code.
	public static void Win()
	{
		Scenes.Controller.changeMode(mode.WinMap);
		Host.Wait(1);
	}

	public static string Data(string path)
	{
		return Path.Combine(Work, "Assets", path);
	}

	// Puts a file into the game's data before it starts (the start keeps files already there).
	public static void Put(string path, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Data(path)));
		File.WriteAllText(Data(path), text);
	}
}
