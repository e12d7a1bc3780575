// Stand-in for the Unity engine's built-in components that keep state to be read back: Animator (records the
// triggers, parameters and the state played), AudioSource, SpriteRenderer, Camera, Canvas, CanvasGroup.
// No rendering, no audio. Plain stand-in, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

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

		public void SetTrigger(string name) { TriggerLog.Add(name); Triggers.Add(name); }
		public void ResetTrigger(string name) { Triggers.Remove(name); }
		public void SetBool(string name, bool value) { Parameters[name] = value; }
		public bool GetBool(string name) { return Parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { Parameters[name] = value; }
		public int GetInteger(string name) { return Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { Parameters[name] = value; }
		public float GetFloat(string name) { return Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
		public void Play(string stateName) { CurrentState = stateName; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>The clip last given to PlayOneShot.</summary>
		public AudioClip LastOneShot { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { LastOneShot = c; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed partial class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
	}

	public sealed partial class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed partial class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}
