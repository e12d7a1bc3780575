// Stand-in for the game's Unity scenes: the only scene content written anywhere. For each scene that the
// game opens by name, the root objects it holds and the screen components on each; the engine stand-in
// supplies the blank children, components and assets that the screens then look for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// <summary>The top bar most scenes hold: the screens find it by name and show the currencies and the faction
		/// battle countdown on it.</summary>
		const string NavBar = "TopNavBar:_nav_bar,PlayerServerDataLoad,_counternav";

		/// <summary>The bottom bar under Canvas that every scene with the top bar also holds: it opens the slide-in menu.</summary>
		const string BottomBar = "Canvas/BottomNavBar:_bottom_nav_script";

		/// <summary>The kept-alive manager object of the game's first scene.</summary>
		public static readonly string[] ManagerComponents =
		{
			"_DataEnabler", "FMessageBox", "FastDataManager", "FastLinks", "FTimer", "CardManager", "DataErrors",
			"GameOffManage", "SwitchScene", "_DataLoader", "PreLoadData", "FChat", "FInAppPurchase", "FIconLoader", "DataInventory",
		};

		/// <summary>
		/// Scene name -> root objects, each "Name:Component,Component" followed by ";field=size" for an array
		/// or list field the scene fills, or ";field.field=Type" for an object the scene gives a field (a list's
		/// row template): a hidden child holding a Type. Every scene also holds a root "Canvas" with a Canvas;
		/// a name "Canvas/Name" puts the object under that root (or another root listed before it).
		/// An entry "Root/child/Name=W,H" gives that object the size the scene would (a list's viewport), and
		/// "Root/child/Name=tag:T" the tag.
		/// Each area of the game keeps its scenes in a file of its own (Scenes.Area.cs).
		/// </summary>
		public static readonly Dictionary<string, string[]> Table = new[] { StartScenes, CardScenes, MissionScenes, ArenaScenes, EventScenes, SocialScenes }
			.SelectMany(d => d).ToDictionary(kv => kv.Key, kv => kv.Value.Contains(NavBar) ? kv.Value.Append(BottomBar).ToArray() : kv.Value);

		static Dictionary<string, string[]> StartScenes => new Dictionary<string, string[]>
		{
			["sceneStart"] = new[] { "StartScreen:UserLoginCheck,_PlayGuest,SwitchScene" },
			["sceneLogin"] = new[] { "LoginScreen:UserLogin,SwitchScene" },
			["sceneRegister"] = new[] { "RegisterScreen:UserRegister,SwitchScene" },
			["sceneCharacterSelect"] = new[] { "CharacterSelect:UserCreatePlayer,SwitchScene;mRedirectFailScene=sceneLogin" },
			["sceneLoadData"] = new[] { "LoadData:FAssetLoad,SwitchScene" },
			["sceneHome"] = new[] { NavBar, "TopNavBar/Boost:FBoostView", "Home:FHome,_eventLoader,SwitchScene;scrollPromote=@promoteScrollRect/Viewport/Content", "Canvas/ChatNotify:FChatNotify",
				"LinkAccount:UserLinkAccount,SwitchScene", "BattleTimer:timeloader", "GiftBox:_ViewGiftBox;giftAdaptor.listView.itemTemplate=GiftBoxListItem" },
			["sceneNavMenu"] = new[] { NavBar, "NavMenu:_menu,UserLogOut,volumeController,_HelpScenes,SwitchScene" },
			["sceneProfile"] = new[] { NavBar, "Profile:viewuserprofile,SwitchScene", "Profile/PassProfile/popup:UnityEngine.UI.Image" },
			["sceneInventory"] = new[] { NavBar, "Inventory:FInventory,PlayerServerDataLoad,SwitchScene" },
			["sceneItems"] = new[] { NavBar, "Items:ViewInventory,PlayerServerDataLoad,SwitchScene" },
			["sceneUpdate"] = new[] { "UpdateScreen:_UpdateScene" },
			["sceneMaintenance"] = new[] { "MaintenanceScreen:_MaintenanceScene" },
			["sceneError"] = new[] { "ErrorScreen:_ErrorScene" },
		};

		static readonly Assembly[] assemblies = { typeof(FMessageBox).Assembly, typeof(GameObject).Assembly };

		public static Type Find(string name) =>
			assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
			?? throw new ArgumentException("no type " + name);

		public static void Build(string scene)
		{
			if (!Table.TryGetValue(scene, out var roots)) throw new ArgumentException("no scene " + scene + " in the table");
			new GameObject("Canvas").AddComponent<Canvas>();
			foreach (string spec in roots)
			{
				string[] at = spec.Split('=');
				if (at.Length > 1 && !at[0].Contains(':'))
				{
					// "Root/child/Name=W,H": the size the scene gives a rect, such as a list's viewport;
					// "Root/child/Name=tag:T": the tag it gives an object, such as a prefab's buttons that the tutorial keeps
					string[] steps = at[0].Split('/');
					var target = GameObject.Find(steps[0]).transform.Find(string.Join("/", steps.Skip(1)));
					if (at[1].StartsWith("tag:")) { target.gameObject.tag = at[1].Substring(4); continue; }
					string[] wh = at[1].Split(',');
					((RectTransform)target).sizeDelta = new Vector2(float.Parse(wh[0]), float.Parse(wh[1]));
					continue;
				}
				string[] parts = spec.Split(';');
				string[] head = parts[0].Split(':');
				string[] names = head[0].Split('/'); // "Parent/Name" or "Root/child/Name": an object under one made before it
				var go = new GameObject(names[names.Length - 1]);
				go.SetActive(false);
				if (names.Length > 1) go.transform.SetParent(GameObject.Find(string.Join("/", names.Take(names.Length - 1))).transform, false);
				var components = head[1].Split(',').Select(n => go.AddComponent(Find(n))).ToList();
				foreach (string field in parts.Skip(1)) Fill(components, field);
				go.SetActive(true);
			}
		}

		/// <summary>"name=count" sizes an array or list field with blank children; "a.b=Type" gives field b of the
		/// object in field a a hidden child holding a Type, as a scene's prefab would; "a=@path" points field a at
		/// the object at path from the root (or its component of the field's type; "@" alone is the root itself), and
		/// "a=@path,@path" an array field at several; "a.N.b=value" sets field b of the Nth item of array or list a.</summary>
		static int prefabs;

		static void Fill(List<Component> components, string spec)
		{
			string[] kv = spec.Split('=');
			string[] path = kv[0].Split('.');
			foreach (var c in components)
			{
				object owner = c;
				FieldInfo field = null;
				// "Component.field..." names the component when two on the root have that field
				foreach (string name in path[0] == c.GetType().Name ? path.Skip(1) : path)
				{
					if (field != null) owner = field.GetValue(owner);
					// "list.N.field": the Nth item of an array or list field
					if (owner is IList list && int.TryParse(name, out int n)) { owner = list[n]; field = null; continue; }
					// a GameObject field: go on into the component of that object that has the next field
					if (owner is GameObject g) owner = g.GetComponents<Component>().FirstOrDefault(k => k.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null);
					field = owner?.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if (field == null) break;
				}
				if (field == null) continue;
				// "field=text" on a string field: a scene name set in the inspector ("field=3" on a number or flag field)
				if (field.FieldType == typeof(string)) { field.SetValue(owner, kv[1]); return; }
				if (field.FieldType.IsPrimitive) { field.SetValue(owner, Convert.ChangeType(kv[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture)); return; }
				var parent = ((Component)owner).transform;
				if (kv[1].StartsWith("@"))
				{
					// "field=@path": the object at that path from the root (a screen's panel that holds another component);
					// "field=@path,@path" on an array field: the objects at those paths
					Type one = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
					var at = kv[1].Split(',').Select(p => c.transform.Find(p.Substring(1)).gameObject)
						.Select(g => one == typeof(GameObject) ? g : (object)g.GetComponent(one)).ToArray();
					var array = Array.CreateInstance(one, at.Length);
					Array.Copy(at, array, at.Length);
					object blank = field.GetValue(owner);
					field.SetValue(owner, field.FieldType.IsArray ? array : at[0]);
					if (owner is Component holder) DropBlank(holder, field.Name, blank);
					return;
				}
				// "field=5:Type": five children, each holding a Type (the rows of a GameObject list that carry a component)
				string[] countType = kv[1].Split(':');
				if (!int.TryParse(countType[0], out int count))
				{
					// it replaces the blank object a GameObject or Component field was given (no second object of that name)
					if (field.GetValue(owner) is GameObject blank) UnityEngine.Object.DestroyImmediate(blank);
					else if (field.GetValue(owner) is Component held0 && held0.gameObject.name == field.Name) UnityEngine.Object.DestroyImmediate(held0.gameObject);
					GameObject template;
					string type = kv[1];
					if (type.StartsWith("prefab:"))
					{
						// "field=prefab:Type": an active prefab outside the scene, for a field the code Instantiates
						type = type.Substring(7);
						template = Resources.Load<GameObject>("prefabs/" + field.Name + "#" + (++prefabs));
						template.name = field.Name;
					}
					else
					{
						template = new GameObject(field.Name);
						template.SetActive(false);
						template.transform.SetParent(parent, false);
					}
					var held = template.AddComponent(Find(type));
					// a template given inside another object points at that object's game components, as a prefab's own references do
					foreach (var f in held.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						if (f.FieldType.Assembly != assemblies[0] || !(f.GetValue(held) is Component blankRef) || blankRef.transform.parent != template.transform
							|| blankRef.gameObject.name != f.Name) continue; // a game class the blank filler put on a child of its own
						for (var up = parent; up != null; up = up.parent)
						{
							var own = up.gameObject.GetComponents<Component>().FirstOrDefault(f.FieldType.IsInstanceOfType);
							if (own == null) continue;
							UnityEngine.Object.DestroyImmediate(blankRef.gameObject);
							f.SetValue(held, own);
							break;
						}
					}
					field.SetValue(owner, field.FieldType == typeof(GameObject) ? template : (object)held);
					return;
				}
				Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
				var items = new List<object>();
				for (int i = 0; i < count; i++)
				{
					var child = new GameObject(field.Name + i);
					child.transform.SetParent(parent, false);
					if (countType.Length > 1) child.AddComponent(Find(countType[1]));
					items.Add(element == typeof(GameObject) ? child : (object)child.AddComponent(element));
				}
				if (field.FieldType.IsArray)
				{
					var array = Array.CreateInstance(element, count);
					for (int i = 0; i < count; i++) array.SetValue(items[i], i);
					field.SetValue(owner, array);
				}
				else
				{
					var list = (IList)Activator.CreateInstance(field.FieldType);
					foreach (var item in items) list.Add(item);
					field.SetValue(owner, list);
				}
				return;
			}
			throw new ArgumentException("no field " + kv[0]);
		}

		/// <summary>Destroys the blank child that the engine stand-in gave a field (named after it) once no component of
		/// the owner's object points at it any more, so a field moved into its panel leaves nothing behind.</summary>
		static void DropBlank(Component owner, string name, object blank)
		{
			var go = blank is Component held ? held.gameObject : blank as GameObject;
			if (go == null || go.name != name || go.transform.parent != owner.transform) return;
			bool Points(object v) => v is Array a ? a.Cast<object>().Any(Points) : (v as GameObject ?? (v as Component)?.gameObject) == go;
			if (!owner.gameObject.GetComponents<Component>().Any(c => c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Any(f => Points(f.GetValue(c)))))
				UnityEngine.Object.DestroyImmediate(go);
		}
	}
}
