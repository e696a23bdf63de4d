// Stand-in for the Unity engine's Application, AsyncOperation and WWW: scene loading by the scene
// script's name or the scene's registered contents, the data folder, and file URLs read for real.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34 }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.FindSceneType(levelName) != null || EngineHost.SceneBuilders.ContainsKey(levelName); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name, false, null); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, true); }

		static AsyncOperation Load(string levelName, bool additive)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(levelName, additive, op);
			return op;
		}

		/// <summary>
		/// Only logs the address; nothing is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.quitRequested = true;
		}
	}

	public class WWW
	{
		internal bool isDone;
		public string error { get; private set; }
		internal byte[] bytes;

		// Reads file:// URLs at once; any other address fails, as this machine has no network.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			// version is ignored here and nothing is cached, unlike Unity's versioned cache.
			var www = new WWW { isDone = true };
			try
			{
				if (!url.StartsWith("file://")) throw new IOException("Could not resolve host");
				www.bytes = File.ReadAllBytes(url.Substring("file://".Length));
			}
			catch (Exception e) { www.error = e.Message; }
			return www;
		}
	}
}
