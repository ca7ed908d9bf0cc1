// Stand-in for the Unity engine (UnityEngine): Debug log, written to the console's error stream (stdout carries the player's output)
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { System.Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { System.Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(System.Exception exception) { System.Console.Error.WriteLine("Exception: " + exception); }
	}
}
