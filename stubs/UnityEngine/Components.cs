// Stand-in for Unity's SpriteRenderer, TextMesh, Camera, AudioSource and Animator (ProjectBB's stubs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Behaviour
	{
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 6.67f;
		public bool orthographic = true;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);

		// 100 pixels a unit, the screen's centre on the camera's axis.
		public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - Screen.width / 2f) / 100f, (p.y - Screen.height / 2f) / 100f, p.z);

		/// <summary>
		/// Like ScreenToWorldPoint, this ignores orthographicSize and rotation, which Unity's
		/// camera uses in both conversions.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			p -= transform.position;
			return new Vector3(p.x * 100f + Screen.width / 2f, p.y * 100f + Screen.height / 2f, p.z);
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float left;

		public bool isPlaying => left > 0f;

		public void Play() => PlayDelayed(0f);

		/// <summary>
		/// A disabled source stays silent without the warning Unity logs.
		/// </summary>
		public void PlayDelayed(float delay) => left = clip != null && isActiveAndEnabled ? delay + (loop ? float.PositiveInfinity : Math.Max(clip.length, 1e-4f)) : 0f;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => left = Math.Max(left, clip != null && isActiveAndEnabled ? clip.length : 0f);

		public void Stop() => left = 0f;

		internal void Tick(float dt)
		{
			left -= dt;
		}
	}

	public struct AnimatorStateInfo
	{
		public float length { get; internal set; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		[Serializable]
		internal class State
		{
			public string name;
			public float length;
			public string[] behaviours = new string[0];
		}

		// The view's states ("Animator": {"states": [...]}); behaviours are made once per animator.
		List<State> states = new List<State>();
		[NonSerialized] Dictionary<State, StateMachineBehaviour[]> made;
		State current;
		float elapsed;

		public void Play(string stateName)
		{
			current = states.Find(s => s.name == stateName);
			elapsed = 0f;
			if (current == null)
				Debug.LogWarning($"Animator.GotoState: State could not be found: {stateName}");
		}

		internal void Tick(float dt)
		{
			// A state just ends after its length, calling OnStateExit on layer 0, where Unity's
			// state machine would loop or transition.
			if (current == null || (elapsed += dt) < current.length)
				return;
			var s = current;
			current = null;
			made ??= new Dictionary<State, StateMachineBehaviour[]>();
			if (!made.TryGetValue(s, out var list))
				made[s] = list = s.behaviours.Select(b => (StateMachineBehaviour)ScriptableObject.CreateInstance(Views.FindType(b))).ToArray();
			foreach (var b in list)
				b.OnStateExit(this, new AnimatorStateInfo { length = s.length }, 0);
		}
	}
}
