// Stand-in for the Unity engine (UnityEngine): Application (level loading through Engine's registered scenes, Quit, reachability)
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		// Settable in the stand-in so a test or the player can take the network away.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Stand-in: set by Quit (after OnApplicationQuit went out); the player ends when it sees it.
		public static bool QuitRequested { get; private set; }

		// Loads at the end of the current frame (at once when called outside a frame).
		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }

		// Loads at the end of the frame; the operation is done from then on.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}

		public static void Quit()
		{
			foreach (var b in Engine.behaviours.ToArray())
				if (!b.destroyed && b.awakened) Engine.Call(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		internal static void Reset()
		{
			loadedLevelName = "";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			QuitRequested = false;
		}
	}
}
