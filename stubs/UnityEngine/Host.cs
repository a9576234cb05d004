// Stand-in for the touch screen and display of a Unity player (ProjectBB's stubs): the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
				if (!(s is Button || s is Toggle) || !s.isActiveAndEnabled || Off(s.transform) || !Names(tree, s, target))
					continue;
				seen = true;
				if (Tappable(tree, s) && !tree.Covered(s.transform) && (best == null || s.GetInstanceID() > best.GetInstanceID()))
					best = s;
			}
			if (best == null)
			{
				Engine.Print("no target " + target + (seen ? " (disabled or covered)" : ""));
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
			Slider s = Newest<Slider>(target, x => Tappable(tree, x) && !tree.Covered(x.transform));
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
			List<string> shown = new List<string>();
			for (int i = 0, n = 1; i < lines.Count; i++)
			{
				if (i + 1 < lines.Count && lines[i + 1] == lines[i])
				{
					n++;
					continue;
				}
				shown.Add(n > 1 ? lines[i] + " (x" + n + ")" : lines[i]);
				n = 1;
			}
			lines = shown;
			foreach (string l in lines)
				Engine.Print(l);
			return string.Join("\n", lines);
		}

		static void ShowNode(Tree tree, Transform t, bool labelled, List<string> lines)
		{
			GameObject go = t.gameObject;
			// a copy of a prefab is known by the slot that holds it too (the item buttons)
			string name = go.name.EndsWith("(Clone)") && t.parent != null ? t.parent.name + "/" + go.name : go.name;
			bool off = Off(t);
			foreach (Component c in tree.Parts(t))
			{
				if (off || c is Behaviour b && !b.enabled)
					continue;
				if (c is Button || c is Toggle)
				{
					Selectable s = (Selectable)c;
					string label = string.Join(" | ", Labels(tree, t, true));
					if (label == name)
						label = "";
					string on = c is Toggle tg ? (tg.isOn ? " [on]" : " [off]") : "";
					lines.Add((c is Button ? "button " : "toggle ") + name + (label.Length > 0 ? ": " + label : "") + on + State(tree, s));
					labelled = true;
				}
				else if (c is Slider sl)
					lines.Add("slider " + name + ": " + F(sl.value) + State(tree, sl));
				else if (c is ScrollRect sr)
					lines.Add("scroll " + name + ": " + F(sr.verticalNormalizedPosition));
				else if (c is Text tx && !labelled && tx.text.Length > 0 && Alpha(tx) > 0.01f)
					lines.Add("text " + name + ": " + Flat(tx.text));
				else if (c is TextMesh tm && !string.IsNullOrEmpty(tm.text))
					lines.Add("world " + name + ": " + Flat(tm.text) + At(t));
			}
			foreach (Transform k in tree.Kids(t))
				ShowNode(tree, k, labelled, lines);
		}

		// A UI object off the screen (its canvas taken to cover the screen) or outside its scroll view.
		static bool Off(Transform t)
		{
			Canvas canvas = null;
			for (Transform a = t; a != null; a = a.parent)
			{
				ScrollRect sr = a == t ? null : a.GetComponent<ScrollRect>();
				RectTransform v = sr == null ? null : sr.viewport != null ? sr.viewport : (RectTransform)sr.transform;
				if (v != null && !Inside(v.InverseTransformPoint(t.position), v.pivot, v.sizeDelta))
					return true;
				if (a.GetComponent<Canvas>() is Canvas c && c != null)
					canvas = c;
			}
			return canvas != null && !Inside(canvas.transform.InverseTransformPoint(t.position), new Vector2(0.5f, 0.5f), new Vector2(Screen.width, Screen.height));
		}

		static bool Inside(Vector3 p, Vector2 pivot, Vector2 size)
		{
			float x = p.x + pivot.x * size.x, y = p.y + pivot.y * size.y;
			return x >= -0.5f && x <= size.x + 0.5f && y >= -0.5f && y <= size.y + 0.5f;
		}

		static string State(Tree tree, Selectable s)
		{
			return !Tappable(tree, s) ? " [disabled]" : tree.Covered(s.transform) ? " [covered]" : "";
		}

		// Where a world object is on the screen, in the pixels drag takes.
		static string At(Transform t)
		{
			Camera cam = Camera.main;
			if (cam == null)
				return "";
			Vector3 p = cam.WorldToScreenPoint(t.position);
			return " @" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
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
			Transform parent = s.transform.parent;
			return s.gameObject.name == target || parent != null && parent.name == target || Labels(tree, s.transform, true).Contains(target);
		}

		// A pointer reaches the control: no CanvasGroup above blocks raycasts, and one of its graphics
		// (or none at all: a plain view) is a raycast target.
		static bool Tappable(Tree tree, Selectable s)
		{
			if (!s.IsInteractable())
				return false;
			List<Graphic> gs = new List<Graphic>();
			Graphics(tree, s.transform, gs);
			return Raycasts(s.transform) && (gs.Count == 0 || gs.Any(g => g.enabled && g.raycastTarget));
		}

		// No enabled CanvasGroup above t (up to one ignoring its parents) turns raycasts off.
		static bool Raycasts(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled && !g.blocksRaycasts)
					return false;
				if (g != null && g.enabled && g.ignoreParentGroups)
					break;
			}
			return true;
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
				Engine.Print("no target " + target + (seen ? " (disabled or covered)" : ""));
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

		// The active objects in hierarchy (sibling) order, roots in creation order; and the draw order:
		// root canvases by sortingOrder then age, each in hierarchy order.
		class Tree
		{
			public readonly List<Transform> Roots = Object.FindObjectsOfType<Transform>(false).Where(t => t.parent == null).OrderBy(t => t.GetInstanceID()).ToList();
			Dictionary<Transform, int> order;
			List<Graphic> screens;

			// A control is covered when a raycast target the size of the screen is drawn over it
			// (the dimmed background of a newer popup, a fading screen, a tap blocker).
			public bool Covered(Transform t)
			{
				if (order == null)
				{
					order = new Dictionary<Transform, int>();
					foreach (Transform r in Roots.OrderBy(r => r.GetComponent<Canvas>() is Canvas c && c != null ? c.sortingOrder : 0))
						Number(r);
					screens = Object.FindObjectsOfType<Graphic>(false).Where(g => g.enabled && g.raycastTarget && Raycasts(g.transform)
						&& g.rectTransform.sizeDelta.x >= Screen.width && g.rectTransform.sizeDelta.y >= Screen.height).ToList();
				}
				return screens.Any(g => order[g.transform] > order[t] && !Under(g.transform, t));
			}

			void Number(Transform t)
			{
				order[t] = order.Count;
				foreach (Transform k in Kids(t))
					Number(k);
			}

			static bool Under(Transform t, Transform top)
			{
				for (; t != null; t = t.parent)
					if (t == top)
						return true;
				return false;
			}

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
