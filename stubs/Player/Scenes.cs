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
	public static class Scenes
	{
		/// <summary>The kept-alive manager object of the game's first scene.</summary>
		public static readonly string[] ManagerComponents =
		{
			"_DataEnabler", "FMessageBox", "FastDataManager", "FastLinks", "FTimer", "CardManager", "DataErrors",
			"GameOffManage", "SwitchScene", "_DataLoader", "PreLoadData", "FChat",
		};

		/// <summary>
		/// Scene name -> root objects, each "Name:Component,Component" with optional ";field=size" for the
		/// array and list fields the scene fills. Every scene also holds a root "Canvas" with a Canvas.
		/// </summary>
		public static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			["sceneStart"] = new[] { "StartScreen:UserLoginCheck,SwitchScene" },
			["sceneLogin"] = new[] { "LoginScreen:UserLogin,SwitchScene" },
			["sceneRegister"] = new[] { "RegisterScreen:UserRegister,SwitchScene" },
			["sceneCharacterSelect"] = new[] { "CharacterSelect:UserCreatePlayer,SwitchScene" },
			["sceneLoadData"] = new[] { "LoadData:FAssetLoad,FIconLoader,SwitchScene" },
			["sceneHome"] = new[] { "TopNavBar:_nav_bar,PlayerServerDataLoad", "Home:FHome,SwitchScene" },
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
				string[] parts = spec.Split(';');
				string[] head = parts[0].Split(':');
				var go = new GameObject(head[0]);
				go.SetActive(false);
				var components = head[1].Split(',').Select(n => go.AddComponent(Find(n))).ToList();
				foreach (string size in parts.Skip(1)) Fill(components, size);
				go.SetActive(true);
			}
		}

		/// <summary>Sizes an array or list field "name=count" with blank children, as a scene's prefab would.</summary>
		static void Fill(List<Component> components, string size)
		{
			string[] kv = size.Split('=');
			int count = int.Parse(kv[1]);
			foreach (var c in components)
			{
				var field = c.GetType().GetField(kv[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
				if (field == null) continue;
				Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
				var items = new List<object>();
				for (int i = 0; i < count; i++)
				{
					var child = new GameObject(kv[0] + i);
					child.transform.SetParent(c.transform, false);
					items.Add(element == typeof(GameObject) ? child : (object)child.AddComponent(element));
				}
				if (field.FieldType.IsArray)
				{
					var array = Array.CreateInstance(element, count);
					for (int i = 0; i < count; i++) array.SetValue(items[i], i);
					field.SetValue(c, array);
				}
				else
				{
					var list = (IList)Activator.CreateInstance(field.FieldType);
					foreach (var item in items) list.Add(item);
					field.SetValue(c, list);
				}
				return;
			}
			throw new ArgumentException("no field " + kv[0]);
		}
	}
}
