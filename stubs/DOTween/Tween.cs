// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence and the settings chained on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float duration, pos;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool unscaled, started, killed, nested;
		internal TweenCallback onComplete;

		internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

		// moves to p (time over all loops); false when its target is gone
		internal abstract bool Goto(float p, bool callbacks);

		public void Kill(bool complete = false)
		{
			if (killed)
				return;
			if (complete && loops >= 0)
			{
				Goto(Full, false);
				DOTween.Fire(onComplete);
			}
			killed = true;
		}

		// loop index and position in the loop (0..duration, mirrored on Yoyo's way back)
		internal int Cycle(float p, out float local)
		{
			int n = duration > 0 ? (int)(p / duration) : 0;
			if (p >= Full)
				n = Math.Max(loops, 1) - 1;
			local = Math.Min(p - n * duration, duration);
			if (loopType == LoopType.Yoyo && n % 2 == 1)
				local = duration - local;
			return n;
		}
	}

	public class Tweener : Tween
	{
		internal UnityEngine.Object target;
		internal Func<Action<float>> startup; // reads the from-value, gives the setter of eased progress
		internal float[] segs; // punch/shake: normalised ends of the path's segments, eased one by one
		internal int seg;
		Action<float> set;
		bool done;

		internal override bool Goto(float p, bool callbacks)
		{
			if (target == null)
				return false;
			if (!started)
			{
				started = true;
				set = startup();
			}
			pos = p = Math.Clamp(p, 0, Full);
			Cycle(p, out float t);
			t = duration > 0 ? t / duration : 1;
			if (segs == null)
				set(DOTween.Eval(ease, t));
			else
			{
				int i = 0;
				while (i < segs.Length - 1 && t > segs[i])
					i++;
				float s0 = i > 0 ? segs[i - 1] : 0, len = segs[i] - s0;
				seg = i;
				set(len > 0 ? DOTween.Eval(ease, (t - s0) / len) : 1);
			}
			bool end = p >= Full;
			if (end && !done && callbacks)
				DOTween.Fire(onComplete);
			done = end;
			return true;
		}
	}

	public class Sequence : Tween
	{
		class Item
		{
			public float at;
			public Tween t;
			public TweenCallback cb;
		}

		List<Item> items = new List<Item>();
		float last;
		bool ran;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		Sequence Add(float at, Tween t, TweenCallback cb)
		{
			if (t == null && cb == null)
				return this;
			if (t != null)
				DOTween.Nest(t);
			items.Add(new Item { at = at, t = t, cb = cb });
			duration = Math.Max(duration, at + (t != null ? t.Full : 0));
			return this;
		}

		public Sequence Append(Tween t) => Add(last = duration, t, null);
		public Sequence Join(Tween t) => Add(last, t, null);
		public Sequence Insert(float atPosition, Tween t) => Add(last = atPosition, t, null);
		public Sequence AppendCallback(TweenCallback callback) => Add(last = duration, null, callback);

		public Sequence AppendInterval(float interval)
		{
			last = duration;
			duration += interval;
			return this;
		}

		internal override bool Goto(float p, bool callbacks)
		{
			if (!started)
			{
				started = true;
				items = items.OrderBy(i => i.at).ToList();
			}
			p = Math.Clamp(p, 0, Full);
			int c0 = Cycle(pos, out float a), c1 = Cycle(p, out float b);
			if (c1 < c0)
			{
				c0 = c1;
				a = duration;
			}
			pos = p;
			for (int c = c0; c <= c1; c++)
			{
				bool back = loopType == LoopType.Yoyo && c % 2 == 1;
				if (c > c0)
				{
					a = back ? duration : 0;
					if (!back)
						Rewind();
				}
				if (!Run(a, c < c1 ? (back ? 0 : duration) : b, !ran || (c > c0 && !back), callbacks))
					return false;
				if (killed)
					return true;
			}
			ran = callbacks || p > 0;
			if (p >= Full && callbacks)
				DOTween.Fire(onComplete);
			return true;
		}

		// a new Restart loop puts the children that ran back to their start, without callbacks
		void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Tween t = items[i].t;
				if (t != null && !t.killed && t.started && t.pos != 0)
					t.Goto(0, false);
			}
		}

		// plays the timeline from a to b; a callback fires as time passes its place
		bool Run(float a, float b, bool fromStart, bool callbacks)
		{
			bool fwd = b >= a;
			for (int k = 0; k < items.Count; k++)
			{
				Item it = items[fwd ? k : items.Count - 1 - k];
				if (it.cb != null)
				{
					bool hit = fwd ? (it.at > a || fromStart && it.at == a) && it.at <= b : it.at < a && it.at >= b;
					if (hit && callbacks)
					{
						DOTween.Fire(it.cb);
						if (killed)
							return true;
					}
					continue;
				}
				Tween t = it.t;
				if (t.killed || !t.started && b < it.at)
					continue;
				float cp = b >= duration ? t.Full : Math.Clamp(b - it.at, 0, t.Full);
				if (t.started && cp == t.pos)
					continue;
				// a child whose target is gone drops out; the sequence goes on unless nothing is left
				if (!t.Goto(cp, callbacks))
				{
					t.killed = true;
					if (items.All(i => i.cb == null && i.t.killed))
						return false;
				}
			}
			return true;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}
	}
}
