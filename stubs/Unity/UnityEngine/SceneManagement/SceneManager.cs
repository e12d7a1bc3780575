// Stand-in for the Unity engine's SceneManager and Scene: loading a scene destroys the current scene's objects
// (not DontDestroyOnLoad ones) and asks the Loader hook (set by the Player or a test) to build the new one.
// Plain stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public partial struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return name != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		/// <summary>The root objects of the scene (kept DontDestroyOnLoad objects excluded).</summary>
		public GameObject[] GetRootGameObjects() { return Transform.roots.Select(t => t.gameObject).Where(g => !g.kept && !Object.IsNull(g)).ToArray(); }
	}

	public static partial class SceneManager
	{
		/// <summary>Builds the named scene's content; set by the Player or a test.</summary>
		public static Action<string> Loader;
		/// <summary>Scene names by build index, for LoadScene(int).</summary>
		public static readonly List<string> BuildScenes = new List<string>();
		/// <summary>Every scene loaded, in order.</summary>
		public static readonly List<string> LoadedLog = new List<string>();
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		static string current = "";
		static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();

		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }
		public static Scene GetActiveScene() { return new Scene { name = current, buildIndex = BuildScenes.IndexOf(current) }; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
		/// <summary>Inside a frame the load happens at the end of the frame (as in Unity); outside one, at once.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (EngineLoop.inFrame) pending.Add((sceneName, mode, null));
			else Load(sceneName, mode);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			op.SetProgress(0.9f);
			pending.Add((sceneName, mode, op));
			return op;
		}

		static string NameOf(int index) { return index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : "scene" + index; }

		internal static void ProcessPending()
		{
			while (pending.Count > 0)
			{
				var p = pending[0];
				if (p.op != null && !p.op.allowSceneActivation) return;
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
				Time.levelLoadTime = Time.timeD;
			}
			LoadedLog.Add(name);
			Loader?.Invoke(name);
			sceneLoaded?.Invoke(GetActiveScene(), mode);
		}

		internal static void ResetState() { current = ""; pending.Clear(); LoadedLog.Clear(); }
	}
}
