// Stand-in for the Unity engine's built-in components that keep state to be read back: Animator (records the
// triggers and the state played), AudioSource, SpriteRenderer, Camera, Canvas, CanvasGroup.
// No rendering, no audio. Plain stand-in, not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer : Component { }

	public sealed partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public bool flipX { get; set; }
	}

	public partial class Animator : Behaviour
	{
		/// <summary>Every trigger set, in order.</summary>
		public readonly List<string> TriggerLog = new List<string>();
		/// <summary>The state last given to Play.</summary>
		public string CurrentState { get; private set; }
		public float speed { get; set; } = 1f;

		public void SetTrigger(string name) { TriggerLog.Add(name); }
		public void Play(string stateName) { CurrentState = stateName; }
	}

	public sealed partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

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
	}
}
