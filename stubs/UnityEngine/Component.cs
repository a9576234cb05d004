// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (ProjectBB's stubs), with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;

		public Transform transform => go.transform;

		public override string name { get => go.name; set => go.name = value; }

		public string tag { get => go.tag; set => go.tag = value; }

		public T GetComponent<T>() => go.GetComponent<T>();

		public Component GetComponent(Type type) => go.GetComponent(type);

		public T[] GetComponents<T>() => go.GetComponents<T>();

		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy)
					Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => on && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var co in Engine.coroutines)
				if (co.owner == (object)this)
					co.done = true;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A running coroutine: a stack of nested enumerators, resumed once a frame by Engine.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal bool done;
		internal int frame = -1;
		internal float until;
		internal Coroutine waitFor;

		internal void Step()
		{
			while (!done)
			{
				if (frame == Time.frameCount || Time.time < until - 1e-5f || waitFor != null && !waitFor.done)
					return;
				waitFor = null;
				var top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					done = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						stack.Push(nested);
						break;
					case Coroutine other:
						waitFor = other;
						break;
					case WaitForSeconds w:
						frame = Time.frameCount;
						until = Time.time + w.seconds;
						return;
					// Any other yielded value only waits one frame. Unity resumes after
					// WaitForFixedUpdate or WaitForEndOfFrame at those points in the frame
					// instead.
					default:
						frame = Time.frameCount;
						return;
				}
			}
		}
	}
}
