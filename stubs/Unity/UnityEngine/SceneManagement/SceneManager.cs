// Stand-in for the Unity engine's SceneManager and Scene: loading a scene destroys the current scene's objects
// (not DontDestroyOnLoad ones) and asks the Loader hook (set by the Player or a test) to build the new one.
// Plain stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public partial struct Scene
	{
		public string name { get; internal set; }
	}

	public static partial class SceneManager
	{
		/// <summary>Builds the named scene's content; set by the Player or a test.</summary>
		public static Action<string> Loader;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static string current = "";
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

		public static Scene GetActiveScene() { return new Scene { name = current }; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>Inside a frame the load happens at the end of the frame (as in Unity); outside one, at once.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (EngineLoop.inFrame) pending.Add((sceneName, mode, null));
			else Load(sceneName, mode);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// <summary>The load happens at the end of the current (or next) frame; the operation is then done.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			op.SetProgress(0.9f);
			pending.Add((sceneName, mode, op));
			return op;
		}

		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				pending.RemoveAt(0);
				Load(p.name, p.mode);
				p.op?.Complete();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (Transform t in Transform.roots.ToArray())
					if (!t.gameObject.kept && !Object.IsNull(t.gameObject)) t.gameObject.DestroyNow();
				current = name;
			}
			Loader?.Invoke(name);
			sceneLoaded?.Invoke(GetActiveScene(), mode);
		}

		internal static void ResetState() { current = ""; pending.Clear(); }
	}
}
