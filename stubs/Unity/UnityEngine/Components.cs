// Stand-in for the Unity engine's built-in components that keep state to be read back: Animator (records triggers,
// parameters and the state played), AudioSource, SpriteRenderer, Renderer, Camera, Canvas, CanvasGroup,
// RectTransformUtility. No rendering, no audio. Plain stand-in, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material material { get; set; }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public sealed partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}

	public partial class RuntimeAnimatorController : Object { }

	public partial class Animator : Behaviour
	{
		/// <summary>Every trigger set, in order.</summary>
		public readonly List<string> TriggerLog = new List<string>();
		/// <summary>Triggers set and not yet reset.</summary>
		public readonly HashSet<string> Triggers = new HashSet<string>();
		public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
		/// <summary>The state last given to Play.</summary>
		public string CurrentState { get; private set; }
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }

		public void SetTrigger(string name) { TriggerLog.Add(name); Triggers.Add(name); }
		public void ResetTrigger(string name) { Triggers.Remove(name); }
		public void SetBool(string name, bool value) { Parameters[name] = value; }
		public bool GetBool(string name) { return Parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { Parameters[name] = value; }
		public int GetInteger(string name) { return Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { Parameters[name] = value; }
		public float GetFloat(string name) { return Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void Play(string stateName, int layer) { CurrentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
		public void Rebind() { Triggers.Clear(); Parameters.Clear(); CurrentState = null; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public float time { get; set; }
		/// <summary>The clip last given to PlayOneShot.</summary>
		public AudioClip LastOneShot { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip c) { LastOneShot = c; }
		public void PlayOneShot(AudioClip c, float volumeScale) { LastOneShot = c; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed partial class Camera : Behaviour
	{
		public static Camera main { get { return (Camera)Object.FindAll(typeof(Camera), false).FirstOrDefaultObj(c => ((Camera)c).CompareTag("MainCamera")); } }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public int cullingMask { get; set; } = -1;
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
	}

	internal static class EnumerableExt
	{
		internal static Object FirstOrDefaultObj(this IEnumerable<Object> e, Func<Object, bool> f)
		{
			foreach (Object o in e) if (f(o)) return o;
			return null;
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed partial class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public Canvas rootCanvas { get { Canvas c = this; for (Transform t = transform.parent; t != null; t = t.parent) { Canvas p = t.gameObject.Existing(typeof(Canvas)) as Canvas; if (p != null) c = p; } return c; } }
		public static void ForceUpdateCanvases() { }
	}

	public sealed partial class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public static partial class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			Rect r = rect.rect; Vector3 p = rect.position;
			return new Rect(p.x + r.x, p.y + r.y, r.width, r.height).Contains(screenPoint);
		}
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = screenPoint - (Vector2)rect.position;
			return true;
		}
	}
}
