// The stand-in engine's one entry for the host program and the tests (no Unity API): settings,
// the log, scene contents, registered resources, input, and loading a scene and stepping frames.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<string> log = new List<string>();
		internal static readonly List<Exception> exceptions = new List<Exception>();
		internal static bool echo = true;
		internal static bool quitRequested;

		// Every line logged since the last Reset, and the exceptions the scripts threw.
		public static IReadOnlyList<string> Log { get { return log; } }
		public static IReadOnlyList<Exception> Exceptions { get { return exceptions; } }
		public static bool EchoLog { get { return echo; } set { echo = value; } }
		public static bool QuitRequested { get { return quitRequested; } }

		// Application.persistentDataPath: the GAME_DATA_PATH environment variable, else a folder in the user's data.
		public static string PersistentDataPath { get; set; } = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "mech-game");

		// The game's Resources/ folder, copied beside the program by the build.
		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		// What a scene holds besides its script, built when the scene loads (keyed by scene name).
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);

		// Back to an empty world: no objects, resources, scene contents, log or input; the clock at zero.
		public static void Reset()
		{
			echo = false;
			Engine.Reset();
			Resources.registered.Clear();
			SceneBuilders.Clear();
			log.Clear();
			exceptions.Clear();
			quitRequested = false;
			Screen.SetSize(960, 640);
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.systemLanguage = SystemLanguage.English;
			SystemInfo.Reset();
			NativeFunctions.Reset();
			Input.ResetState();
		}

		// A GameObject that is an asset (a prefab): no messages reach it until it is instantiated.
		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			Engine.MakeAsset(go);
			return go;
		}

		// Resources.Load(path) gives obj from now on; a GameObject becomes an asset.
		public static void RegisterResource(string path, Object obj)
		{
			if (obj is GameObject go) Engine.MakeAsset(go);
			Resources.registered[path.Trim('/')] = obj;
		}

		public static void LoadScene(string name) { Engine.LoadNow(name, false); }

		public static void Step(float deltaTime = 1f / 30f)
		{
			Engine.Step(deltaTime);
			Input.EndFrame();
		}

		public static void Run(float seconds, int framesPerSecond = 30)
		{
			int frames = (int)Math.Round(seconds * framesPerSecond);
			for (int i = 0; i < frames && !quitRequested; i++) Step(1f / framesPerSecond);
		}

		public static void SetScreen(int width, int height) { Screen.SetSize(width, height); }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static void SetLanguage(SystemLanguage language) { Application.systemLanguage = language; }

		// The device's figures as SystemInfo gives them (a fill rate below 0: not reported), and as the
		// native bridge gives them: a tablet or not, and the content scale.
		public static void SetDevice(string model, string gpu, int gpuMemory, int fillrate, int shaderLevel, int cores, int memory,
			bool pad = false, float contentsScale = 1f)
		{
			SystemInfo.Set(model, gpu, gpuMemory, fillrate, shaderLevel, cores, memory);
			NativeFunctions.Set(pad, contentsScale);
		}
		// A key or button set down reads as down in the next frame only, and as held until set up.
		public static void SetKey(string key, bool down) { Input.SetKey(key, down); }
		public static void SetButton(string button, bool down) { Input.SetButton(button, down); }
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }
		// The touches on the screen from now on (none when called without any): finger id, phase, movement since the last frame.
		public static void SetTouches(params (int fingerId, TouchPhase phase, Vector2 delta)[] touches)
		{
			Input.SetTouches(Array.ConvertAll(touches, t => new Touch(t.fingerId, t.phase, Vector2.zero, t.delta)));
		}
	}
}
