// Stand-in for DOTween (DG.Tweening): the shortcut tweens (DOFade, DOMove, DOScale, DOPunch..., DOText...) the game calls.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float L(float a, float b, float e) => a + (b - a) * e;
		static Vector3 L(Vector3 a, Vector3 b, float e) => a + (b - a) * e;

		// the from-value is read when the tween first runs
		static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup)
		{
			return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup });
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration) => To(target, duration, () =>
		{
			float a = target.color.a;
			return e => { Color c = target.color; c.a = L(a, endValue, e); target.color = c; };
		});

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) => To(target, duration, () =>
		{
			float a = target.color.a;
			return e => { Color c = target.color; c.a = L(a, endValue, e); target.color = c; };
		});

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => To(target, duration, () =>
		{
			float a = target.alpha;
			return e => target.alpha = L(a, endValue, e);
		});

		public static Tweener DOFade(this AudioSource target, float endValue, float duration) => To(target, duration, () =>
		{
			float a = target.volume;
			return e => target.volume = L(a, Math.Clamp(endValue, 0, 1), e);
		});

		public static Tweener DOColor(this Graphic target, Color endValue, float duration) => To(target, duration, () =>
		{
			Color a = target.color;
			return e => target.color = new Color(L(a.r, endValue.r, e), L(a.g, endValue.g, e), L(a.b, endValue.b, e), L(a.a, endValue.a, e));
		});

		/// <summary>
		/// In this stub, snapping is ignored here and in every later overload that takes it.
		/// DOTween rounds the tweened values to whole numbers when it is true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => To(target, duration, () =>
		{
			Vector3 a = target.position;
			return e => target.position = L(a, endValue, e);
		});

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => To(target, duration, () =>
		{
			float a = target.position.y;
			return e => { Vector3 v = target.position; v.y = L(a, endValue, e); target.position = v; };
		});

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => To(target, duration, () =>
		{
			Vector3 a = target.localPosition;
			return e => target.localPosition = L(a, endValue, e);
		});

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => To(target, duration, () =>
		{
			float a = target.localPosition.x;
			return e => { Vector3 v = target.localPosition; v.x = L(a, endValue, e); target.localPosition = v; };
		});

		public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => To(target, duration, () =>
		{
			Vector3 a = target.localScale;
			return e => target.localScale = L(a, endValue, e);
		});

		// blendable: adds the change since the last step, so it mixes with other tweens on the target
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) => To(target, duration, () =>
		{
			Vector3 cur = Vector3.zero;
			return e => { Vector3 v = byValue * e; target.localPosition = target.localPosition + (v - cur); cur = v; };
		});

		public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast) => To(target, duration, () =>
		{
			Vector3 cur = Vector3.zero;
			return e => { Vector3 v = byValue * e; target.localRotation = target.localRotation * Quaternion.Euler(v - cur); cur = v; };
		});

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
			=> Path(target, duration, () => target.localScale, v => target.localScale = v, Punch(punch, duration, vibrato, elasticity));

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
			=> Path(target, duration, () => target.localPosition, v => target.localPosition = v, Punch(punch, duration, vibrato, elasticity));

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			int n = Math.Max((int)(vibrato * duration), 2);
			float mag = strength, ang = R(0, 360);
			var pts = new Vector3[n];
			var w = new float[n];
			for (int i = 0; i < n; i++)
			{
				w[i] = fadeOut ? i + 1 : 1;
				if (i == n - 1)
					break;
				if (i > 0)
					ang = ang - 180 + R(-randomness, randomness);
				float a = ang * MathF.PI / 180, b = R(-randomness, randomness) * MathF.PI / 180, x = mag * MathF.Cos(a);
				pts[i] = new Vector3(x * MathF.Cos(b), mag * MathF.Sin(a), -x * MathF.Sin(b));
				if (fadeOut)
					mag -= strength / n;
			}
			return Path(target, duration, () => target.localPosition, v => target.localPosition = v, (pts, w));
		}

		static float R(float a, float b) => a + (float)DOTween.rng.NextDouble() * (b - a);

		// DOTween.Punch: offsets swinging round the start, fading, the last one back at it; later swings last longer
		static (Vector3[], float[]) Punch(Vector3 dir, float duration, int vibrato, float elasticity)
		{
			elasticity = Math.Clamp(elasticity, 0, 1);
			float m = dir.magnitude, str = m;
			int n = Math.Max((int)(vibrato * duration), 2);
			var pts = new Vector3[n];
			var w = new float[n];
			for (int i = 0; i < n; i++)
			{
				w[i] = i + 1;
				if (i == n - 1)
					break;
				float s = i % 2 == 1 ? str * elasticity : str;
				pts[i] = i == 0 ? dir : (m > s ? dir * (s / m) : dir) * (i % 2 == 1 ? -1 : 1);
				str -= m / n;
			}
			return (pts, w);
		}

		// a path of offsets from the start value; segment i lasts w[i] of the whole
		static Tweener Path(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, (Vector3[] pts, float[] w) path)
		{
			var (pts, w) = path;
			float sum = 0, acc = 0;
			foreach (float x in w)
				sum += x;
			var ends = new float[w.Length];
			for (int i = 0; i < w.Length; i++)
				ends[i] = (acc += w[i]) / sum;
			var tw = new Tweener { target = target, duration = duration, segs = ends };
			tw.startup = () =>
			{
				Vector3 o = get();
				return e => { int i = tw.seg; set(o + L(i > 0 ? pts[i - 1] : Vector3.zero, pts[i], e)); };
			};
			return DOTween.Add(tw);
		}

		// DOTween's StringPlugin: the new text grows over the old one (or over scrambled characters)
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) => To(target, duration, () =>
		{
			string a = target.text ?? "", to = endValue ?? "";
			string chars = scrambleMode == ScrambleMode.Numerals ? "0123456789" : scrambleMode == ScrambleMode.Lowercase ? "abcdefghijklmnopqrstuvwxyz" : scrambleMode == ScrambleMode.Custom && !string.IsNullOrEmpty(scrambleChars) ? scrambleChars : "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			return e =>
			{
				int n = Math.Clamp((int)Math.Round(to.Length * e), 0, to.Length);
				var sb = new StringBuilder(to, 0, n, to.Length);
				if (scrambleMode != ScrambleMode.None)
					for (int i = n; i < to.Length; i++)
						sb.Append(chars[DOTween.rng.Next(chars.Length)]);
				else if (n < to.Length && n < a.Length)
				{
					int rest = a.Length > to.Length ? a.Length - (int)(a.Length * ((float)n / to.Length)) : a.Length - n;
					sb.Append(a, n, Math.Min(rest, a.Length - n));
				}
				target.text = sb.ToString();
			};
		});
	}
}
