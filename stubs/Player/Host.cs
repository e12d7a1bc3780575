// Stand-in for the Unity player: creates the kept-alive managers that the game's first scene holds, builds
// each scene from the table in Scenes.cs when the game opens it, runs the engine stand-in's frames and
// carries out a user's commands (scene, tree, type, click, call, wait), printing each message box that
// opens and each scene that loads. Tests drive the game through the same class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public class Host
	{
		public const string DefaultHost = "http://127.0.0.1:5080/secure_api/server/gameconfig.php";
		public const string FirstScene = "sceneStart";

		readonly TextWriter output;
		readonly HashSet<GameObject> seenBoxes = new HashSet<GameObject>();
		public GameObject Managers { get; private set; }
		/// <summary>Every message box that opened, as "Title: Body", in order.</summary>
		public readonly List<string> Boxes = new List<string>();
		/// <summary>Every scene that loaded, in order.</summary>
		public readonly List<string> Loaded = new List<string>();

		public Host(TextWriter output = null)
		{
			this.output = output ?? TextWriter.Null;
		}

		/// <summary>Creates the managers, points FastLinks at the host and loads the first scene.</summary>
		public void Boot(string host, string dataDir, string scene = FirstScene)
		{
			Directory.CreateDirectory(dataDir);
			Application.persistentDataPath = dataDir;
			SceneManager.Loader = Build;
			EngineLoop.Tick += WatchBoxes;
			Managers = new GameObject("Managers");
			foreach (string type in Scenes.ManagerComponents) Managers.AddComponent(Scenes.Find(type));
			FastLinks.fastLink.HOST = host;
			EngineLoop.Frame(); // the managers' Start, before the first scene
			SceneManager.LoadScene(scene);
			Settle();
		}

		/// <summary>Leaves the engine clean for the next boot (tests).</summary>
		public void Shutdown()
		{
			EngineLoop.Tick -= WatchBoxes;
			EngineLoop.Reset();
		}

		void Build(string scene)
		{
			Loaded.Add(scene);
			output.WriteLine("[scene] " + scene);
			Scenes.Build(scene);
		}

		/// <summary>
		/// Runs frames until no request is pending and the screens had time to react: a round of frames in which
		/// nothing was in flight and no request was sent (a frame waits for a reply that is out, see EngineLoop.Frame).
		/// </summary>
		public void Settle(float gameSeconds = 1f)
		{
			for (int round = 0; round < 20; round++)
			{
				bool idle = EngineLoop.Idle;
				long sent = EngineLoop.WorkStarted;
				EngineLoop.RunFor(gameSeconds);
				if (idle && EngineLoop.Idle && sent == EngineLoop.WorkStarted) break;
			}
			WatchBoxes();
		}

		void WatchBoxes()
		{
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				var go = t.gameObject;
				if ((go.name != "MessageBox" && go.name != "ConfirmBox" && go.name != "Toast") || !seenBoxes.Add(go)) continue;
				string line = Label(go, "Title") + ": " + Label(go, "Body");
				Boxes.Add(line);
				output.WriteLine("[box] " + line);
			}
		}

		static string Label(GameObject box, string child)
		{
			var t = Child(box.transform, child);
			return t == null ? "" : TextOf(t.gameObject) ?? "";
		}

		/// <summary>One command line: scene NAME, tree [PATH], type PATH TEXT, click PATH, call [PATH/]Type.Method [ARGS], wait SECONDS.</summary>
		public void Command(string line)
		{
			string[] parts = line.Trim().Split(' ', 2);
			string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
			switch (verb)
			{
				case "": return;
				case "scene": SceneManager.LoadScene(rest); break;
				case "tree": output.Write(Tree(rest)); return;
				case "type":
				{
					string[] a = rest.Split(' ', 2);
					Type(a[0], a.Length > 1 ? a[1] : "");
					break;
				}
				case "click": Click(rest); break;
				case "call":
				{
					string[] a = rest.Split(' ');
					Call(a[0], a.Skip(1).ToArray());
					break;
				}
				case "wait": EngineLoop.RunFor(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
				default: throw new ArgumentException("unknown command: " + verb);
			}
			Settle();
		}

		/// <summary>The active object at PATH: names joined with '/', from a root object of the scene; a step
		/// "name#N" is the Nth active object of that name (the rows of a list share one name).</summary>
		public GameObject Get(string path)
		{
			string[] names = path.Split('/');
			var (first, nth) = Step(names[0]);
			var roots = Roots().Where(r => r.name == first);
			foreach (var root in nth > 1 ? roots.Skip(nth - 1).Take(1) : roots)
			{
				Transform t = root.transform;
				for (int i = 1; i < names.Length && t != null; i++) t = Child(t, names[i]);
				if (t != null) return t.gameObject;
			}
			throw new ArgumentException("no active object at " + path);
		}

		static Transform Child(Transform parent, string step)
		{
			var (name, nth) = Step(step);
			for (int i = 0; i < parent.childCount; i++)
			{
				var c = parent.GetChild(i);
				if (c.name == name && c.gameObject.activeSelf && --nth == 0) return c;
			}
			return null;
		}

		/// <summary>A PATH step: "name" (the first active object of that name) or "name#N" (the Nth).</summary>
		static (string, int) Step(string step)
		{
			int hash = step.LastIndexOf('#');
			return hash > 0 && int.TryParse(step.Substring(hash + 1), out int n) ? (step.Substring(0, hash), n) : (step, 1);
		}

		static IEnumerable<GameObject> Roots() =>
			UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

		public void Type(string path, string text)
		{
			var go = Get(path);
			var tmp = Has<TMP_InputField>(go);
			if (tmp != null) { tmp.text = text; tmp.onEndEdit.Invoke(text); return; }
			var input = Has<InputField>(go);
			// a screen that reads the input's Text component (an InputField's textComponent) directly
			if (input == null && Has<Text>(go) is Text shown) { shown.text = text; return; }
			if (input == null) throw new ArgumentException("no input field at " + path);
			input.text = text;
			input.onEndEdit.Invoke(text);
		}

		public void Click(string path)
		{
			var button = Has<Button>(Get(path)) ?? throw new ArgumentException("no button at " + path);
			if (button.interactable) button.onClick.Invoke();
		}

		/// <summary>Calls a public method of a component in the scene, as a button wired to it would: "Type.Method"
		/// on the first such component, "PATH/Type.Method" on the component of the object at PATH.</summary>
		public object Call(string target, params string[] args)
		{
			int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
			var type = Scenes.Find(target.Substring(slash + 1, dot - slash - 1));
			var component = (slash < 0 ? UnityEngine.Object.FindObjectOfType(type) : Get(target.Substring(0, slash)).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType))
				?? throw new ArgumentException("no " + type.Name + (slash < 0 ? " in the scene" : " at " + target.Substring(0, slash)));
			var method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == args.Length);
			var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			object result = method.Invoke(component, values);
			if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
			return result;
		}

		public static T Has<T>(GameObject go) where T : Component => go.GetComponents<T>().FirstOrDefault();

		/// <summary>The text an object shows: a Text, a TextMeshProUGUI or an input field's value.</summary>
		public static string TextOf(GameObject go)
		{
			var tmpIn = Has<TMP_InputField>(go);
			if (tmpIn != null) return tmpIn.text;
			var input = Has<InputField>(go);
			if (input != null) return input.text;
			var tmp = Has<TMP_Text>(go);
			if (tmp != null) return tmp.text;
			return Has<Text>(go)?.text;
		}

		/// <summary>The active objects (under PATH, or all roots) with their texts, sprites and buttons.</summary>
		public string Tree(string path = "")
		{
			var sb = new System.Text.StringBuilder();
			var roots = string.IsNullOrEmpty(path) ? Roots() : new[] { Get(path) };
			foreach (var root in roots) Print(root.transform, 0, sb);
			return sb.ToString();
		}

		static void Print(Transform t, int depth, System.Text.StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			var go = t.gameObject;
			sb.Append(new string(' ', depth * 2)).Append(go.name);
			string text = TextOf(go);
			if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
			var image = Has<Image>(go);
			if (image != null && image.sprite != null) sb.Append(" [sprite ").Append(image.sprite.name).Append(']');
			var button = Has<Button>(go);
			if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
			sb.AppendLine();
			for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, sb);
		}
	}
}
