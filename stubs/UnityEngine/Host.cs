// Stand-in for the touch screen and display of a Unity player (ProjectBB's stubs): the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		const float DragTime = 0.3f;

		// One command line; false on quit.
		public static bool Execute(string line)
		{
			string[] w = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				return true;
			string cmd = w[0].ToLowerInvariant();
			string rest = string.Join(" ", w.Skip(1));
			float[] n = new float[w.Length];
			bool num = true;
			for (int i = 1; i < w.Length; i++)
				num &= float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
			try
			{
				switch (cmd)
				{
					case "quit":
					case "exit":
						return false;
					case "wait" when w.Length == 2 && num:
						Wait(n[1]);
						break;
					case "tap" when w.Length > 1:
						Tap(rest);
						break;
					case "drag" when w.Length == 5 && num:
						Drag(n[1], n[2], n[3], n[4]);
						break;
					case "slide" when w.Length > 2 && LastNumber(w, out float v):
						Slide(string.Join(" ", w.Skip(1).Take(w.Length - 2)), v);
						break;
					case "scroll" when w.Length > 2 && LastNumber(w, out float y):
						Scroll(string.Join(" ", w.Skip(1).Take(w.Length - 2)), y);
						break;
					case "pause":
						Pause();
						break;
					case "resume":
						Resume();
						break;
					case "show":
						Show();
						break;
					default:
						Engine.Print("unknown command: " + line.Trim() + " (wait s | tap t | drag x0 y0 x1 y1 | slide t v | scroll t y | pause | resume | show | quit)");
						break;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		static bool LastNumber(string[] w, out float v)
		{
			return float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		}

		public static void Wait(float seconds)
		{
			Engine.Run(seconds);
		}

		// Press a Button / flip a Toggle named so or labelled so by a Text below it; the newest wins.
		public static void Tap(string target)
		{
			Tree tree = new Tree();
			Selectable best = null;
			bool seen = false;
			foreach (Selectable s in Object.FindObjectsOfType<Selectable>(false))
			{
				if (!(s is Button || s is Toggle) || !s.isActiveAndEnabled || !Names(tree, s, target))
					continue;
				seen = true;
				if (Tappable(tree, s) && (best == null || s.GetInstanceID() > best.GetInstanceID()))
					best = s;
			}
			if (best == null)
			{
				Engine.Print("no target " + target + (seen ? " (not interactable)" : ""));
				return;
			}
			Component[] on = tree.Parts(best.transform);
			Send<IPointerDownHandler>(on, h => h.OnPointerDown(Pointer()));
			Send<IPointerUpHandler>(on, h => h.OnPointerUp(Pointer()));
			Send<IPointerClickHandler>(on, h => h.OnPointerClick(Pointer()));
			Engine.Frame();
		}

		// Touch at (x0,y0) for a frame, move to (x1,y1) over DragTime, lift: screen pixels, origin bottom-left.
		public static void Drag(float x0, float y0, float x1, float y1)
		{
			Input.SetMouse(true, new Vector3(x0, y0, 0f));
			Engine.Frame();
			int steps = Mathf.Max(1, Mathf.RoundToInt(DragTime * 60f));
			for (int i = 1; i <= steps; i++)
			{
				float t = (float)i / steps;
				Input.SetMouse(true, new Vector3(x0 + (x1 - x0) * t, y0 + (y1 - y0) * t, 0f));
				Engine.Frame();
			}
			Input.SetMouse(false, new Vector3(x1, y1, 0f));
			Engine.Frame();
		}

		// Press the Slider, move it to value, release: pointer handlers on its object, a frame between each.
		public static void Slide(string target, float value)
		{
			Tree tree = new Tree();
			Slider s = Newest<Slider>(target, x => x.IsInteractable() && Tappable(tree, x));
			if (s == null)
				return;
			Component[] on = tree.Parts(s.transform);
			Send<IPointerDownHandler>(on, h => h.OnPointerDown(Pointer()));
			Engine.Frame();
			s.value = value;
			Engine.Frame();
			Send<IPointerUpHandler>(on, h => h.OnPointerUp(Pointer()));
			Engine.Frame();
		}

		// Move a ScrollRect to normalised vertical position y (0 bottom, 1 top).
		public static void Scroll(string target, float y)
		{
			ScrollRect s = Newest<ScrollRect>(target, x => true);
			if (s == null)
				return;
			s.verticalNormalizedPosition = Mathf.Clamp01(y);
			Engine.Frame();
		}

		public static void Pause()
		{
			Engine.SendApplicationPause(true);
		}

		public static void Resume()
		{
			Engine.SendApplicationPause(false);
		}

		// The screen as text: scene, texts, controls and world texts in hierarchy order, one a line.
		public static string Show()
		{
			Tree tree = new Tree();
			List<string> lines = new List<string> { "scene " + SceneManager.GetActiveScene().name };
			foreach (Transform r in tree.Roots)
				ShowNode(tree, r, false, lines);
			foreach (string l in lines)
				Engine.Print(l);
			return string.Join("\n", lines);
		}

		static void ShowNode(Tree tree, Transform t, bool labelled, List<string> lines)
		{
			GameObject go = t.gameObject;
			string name = go.name;
			foreach (Component c in tree.Parts(t))
			{
				if (c is Behaviour b && !b.enabled)
					continue;
				if (c is Button || c is Toggle)
				{
					Selectable s = (Selectable)c;
					string label = string.Join(" | ", Labels(tree, t, true));
					string on = c is Toggle tg ? (tg.isOn ? " [on]" : " [off]") : "";
					lines.Add((c is Button ? "button " : "toggle ") + name + (label.Length > 0 ? ": " + label : "") + on + (Tappable(tree, s) ? "" : " [disabled]"));
					labelled = true;
				}
				else if (c is Slider sl)
					lines.Add("slider " + name + ": " + F(sl.value) + (sl.IsInteractable() ? "" : " [disabled]"));
				else if (c is ScrollRect sr)
					lines.Add("scroll " + name + ": " + F(sr.verticalNormalizedPosition));
				else if (c is Text tx && !labelled && tx.text.Length > 0 && Alpha(tx) > 0.01f)
					lines.Add("text " + name + ": " + Flat(tx.text));
				else if (c is TextMesh tm && !string.IsNullOrEmpty(tm.text))
					lines.Add("world " + name + ": " + Flat(tm.text));
			}
			foreach (Transform k in tree.Kids(t))
				ShowNode(tree, k, labelled, lines);
		}

		static string F(float v)
		{
			return v.ToString("0.##", CultureInfo.InvariantCulture);
		}

		static string Flat(string s)
		{
			return s.Replace("\r", "").Replace("\n", " / ");
		}

		static float Alpha(Graphic g)
		{
			float a = g.color.a;
			for (Transform t = g.transform; t != null; t = t.parent)
			{
				CanvasGroup cg = t.GetComponent<CanvasGroup>();
				if (cg != null && cg.enabled)
				{
					a *= cg.alpha;
					if (cg.ignoreParentGroups)
						break;
				}
			}
			return a;
		}

		// Texts shown on an object and below it, not counting those of other controls below it.
		static IEnumerable<string> Labels(Tree tree, Transform t, bool top)
		{
			if (!top && tree.Parts(t).Any(c => c is Button || c is Toggle))
				yield break;
			foreach (Component c in tree.Parts(t))
				if (c is Text tx && tx.enabled && tx.text.Length > 0)
					yield return Flat(tx.text);
			foreach (Transform k in tree.Kids(t))
				foreach (string s in Labels(tree, k, false))
					yield return s;
		}

		static bool Names(Tree tree, Selectable s, string target)
		{
			return s.gameObject.name == target || Labels(tree, s.transform, true).Contains(target);
		}

		// A pointer reaches the control: no CanvasGroup above blocks raycasts, and one of its graphics
		// (or none at all: a plain view) is a raycast target.
		static bool Tappable(Tree tree, Selectable s)
		{
			if (!s.IsInteractable())
				return false;
			for (Transform t = s.transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.blocksRaycasts)
					return false;
				if (g != null && g.enabled && g.ignoreParentGroups)
					break;
			}
			List<Graphic> gs = new List<Graphic>();
			Graphics(tree, s.transform, gs);
			return gs.Count == 0 || gs.Any(g => g.enabled && g.raycastTarget);
		}

		static void Graphics(Tree tree, Transform t, List<Graphic> gs)
		{
			gs.AddRange(tree.Parts(t).OfType<Graphic>());
			foreach (Transform k in tree.Kids(t))
				Graphics(tree, k, gs);
		}

		static T Newest<T>(string target, Func<T, bool> ok) where T : Behaviour
		{
			T best = null;
			bool seen = false;
			foreach (T s in Object.FindObjectsOfType<T>(false))
			{
				if (!s.isActiveAndEnabled || s.gameObject.name != target)
					continue;
				seen = true;
				if (ok(s) && (best == null || s.GetInstanceID() > best.GetInstanceID()))
					best = s;
			}
			if (best == null)
				Engine.Print("no target " + target + (seen ? " (not interactable)" : ""));
			return best;
		}

		static PointerEventData Pointer()
		{
			return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
		}

		static void Send<T>(Component[] on, Action<T> call) where T : class
		{
			foreach (Component c in on)
			{
				if (c is T h && c is Behaviour b && b != null && b.isActiveAndEnabled)
				{
					try
					{
						call(h);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		// The active objects in hierarchy (sibling) order, roots in creation order.
		class Tree
		{
			public readonly List<Transform> Roots = Object.FindObjectsOfType<Transform>(false).Where(t => t.parent == null).OrderBy(t => t.GetInstanceID()).ToList();

			public Component[] Parts(Transform t)
			{
				return t.gameObject.GetComponents<Component>();
			}

			public IEnumerable<Transform> Kids(Transform t)
			{
				for (int i = 0; i < t.childCount; i++)
					if (t.GetChild(i).gameObject.activeInHierarchy)
						yield return t.GetChild(i);
			}
		}
	}
}
