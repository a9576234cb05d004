// Stand-in for DOTween (DG.Tweening): the DOTween entry class, the enums and eases the game names.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only these eases exist in this stub, while DOTween's Ease enum has many more, such as InQuad
	/// and OutCubic.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, OutQuad, InOutQuad, InQuart, InElastic, OutElastic, InOutElastic, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
	public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

	public static class DOTween
	{
		static readonly List<Tween> active = new List<Tween>();
		/// <summary>
		/// Shakes and scrambled text draw from this fixed-seed generator, which KillAll reseeds, so
		/// a run repeats exactly. DOTween draws its shake offsets from Unity's Random instead.
		/// </summary>
		internal static Random rng = new Random(1);

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		internal static T Add<T>(T t) where T : Tween
		{
			active.Add(t);
			return t;
		}

		// a tween put in a sequence is driven by it from then on
		internal static void Nest(Tween t)
		{
			t.nested = true;
			active.Remove(t);
		}

		// called once a frame by the engine's loop
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			foreach (Tween t in active.ToArray())
			{
				if (t.killed || t.nested)
					continue;
				try
				{
					// a dead target (Unity null) kills the tween silently, as DOTween's safe mode
					if (!t.Goto(t.pos + (t.unscaled ? unscaledDeltaTime : deltaTime), true) || t.pos >= t.Full)
						t.killed = true;
				}
				catch (Exception e)
				{
					t.killed = true;
					UnityEngine.Debug.LogException(e);
				}
			}
			active.RemoveAll(t => t.killed || t.nested);
		}

		public static int KillAll(bool complete = false)
		{
			int n = active.Count;
			foreach (Tween t in active.ToArray())
				t.Kill(complete);
			active.Clear();
			rng = new Random(1);
			return n;
		}

		internal static void Fire(TweenCallback cb)
		{
			if (cb == null)
				return;
			try
			{
				cb();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		// DOTween's EaseManager on normalised time; Unset falls to OutQuad as DOTween's default branch does
		internal static float Eval(Ease e, float t)
		{
			const float P = MathF.PI, A = 1.70158f;
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - MathF.Cos(t * P / 2);
				case Ease.OutSine: return MathF.Sin(t * P / 2);
				case Ease.InOutSine: return -0.5f * (MathF.Cos(P * t) - 1);
				case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutBounce:
					if (t < 1 / 2.75f)
						return 7.5625f * t * t;
					if (t < 2 / 2.75f)
						return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
					if (t < 2.5f / 2.75f)
						return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
					return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
				case Ease.InElastic:
				case Ease.OutElastic:
				case Ease.InOutElastic:
					if (t <= 0 || t >= 1)
						return t <= 0 ? 0 : 1;
					float p = e == Ease.InOutElastic ? 0.45f : 0.3f, s = p / (2 * P) * MathF.Asin(1 / A);
					if (e == Ease.OutElastic)
						return A * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * 2 * P / p) + 1;
					if (e == Ease.InElastic)
						return -(A * MathF.Pow(2, 10 * (t - 1)) * MathF.Sin((t - 1 - s) * 2 * P / p));
					float u = t * 2 - 1;
					if (u < 0)
						return -0.5f * A * MathF.Pow(2, 10 * u) * MathF.Sin((u - s) * 2 * P / p);
					return A * MathF.Pow(2, -10 * u) * MathF.Sin((u - s) * 2 * P / p) * 0.5f + 1;
				default: return -t * (t - 2);
			}
		}
	}
}
