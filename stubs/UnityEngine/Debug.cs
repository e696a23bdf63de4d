// Stand-in for the Unity engine's Debug: the log goes to standard output and to EngineHost.log.
namespace UnityEngine
{
	public static class Debug
	{
		internal static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			EngineHost.log.Add(line);
			if (EngineHost.echo) System.Console.WriteLine(line);
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		/// <summary>
		/// Both draw nothing here; Unity shows these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
