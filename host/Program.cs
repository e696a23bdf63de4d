// The start: does the engine's part and no more. Loads the scene named on the command line
// (default "main") and runs frames at 30 a second for the given seconds (default 10), printing the log.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "main";
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
		_ = typeof(main).Assembly; // the scene scripts are looked up among the loaded assemblies
		if (!Application.CanStreamedLevelBeLoaded(scene))
		{
			Console.Error.WriteLine("No scene script named " + scene);
			return 2;
		}
		EngineHost.EchoLog = true;
		EngineHost.LoadScene(scene);
		EngineHost.Run(seconds, 30);
		Console.WriteLine("Ran " + seconds + " s of scene " + Application.loadedLevelName + (EngineHost.QuitRequested ? " (quit)" : ""));
		return 0;
	}
}
