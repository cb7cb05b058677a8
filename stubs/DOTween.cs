// Stand-in for DOTween: sequences and transform tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal float Duration;
		internal float Elapsed;
		internal bool Killed;
		internal readonly int Frame = Engine.Frame;
		bool mBegun;

		internal void Play(float time)
		{
			if (!mBegun)
			{
				mBegun = true;
				Begin();
			}
			Goto(time);
		}

		internal abstract void Begin();
		internal abstract void Goto(float time);
	}

	public class Tweener : Tween
	{
		readonly Func<Action<float>> mStart;
		Action<float> mSet;

		// start reads the start value and answers the setter for a 0..1 fraction.
		internal Tweener(float duration, Func<Action<float>> start)
		{
			Duration = duration;
			mStart = start;
		}

		internal override void Begin() => mSet = mStart();

		/// <summary>
		/// Values move linearly with time here, whereas DOTween eases tweens by default (OutQuad)
		/// unless an ease is set.
		/// </summary>
		internal override void Goto(float time) =>
			mSet(Duration <= 0f || time >= Duration - Engine.Epsilon ? 1f : Math.Max(0f, time / Duration));
	}

	public class Sequence : Tween
	{
		sealed class Entry
		{
			public float Start;
			public Tween Tween;
			public TweenCallback Callback;
			public bool Done;
		}

		readonly List<Entry> mEntries = new List<Entry>();
		float mLastStart;

		internal Sequence()
		{
		}

		public Sequence Append(Tween t)
		{
			mLastStart = Duration;
			return Add(Duration, t, null);
		}

		public Sequence Join(Tween t) => Add(mLastStart, t, null);

		public Sequence AppendCallback(TweenCallback callback) => Add(Duration, null, callback);

		public void Kill()
		{
			Killed = true;
			DOTween.Remove(this);
		}

		Sequence Add(float start, Tween t, TweenCallback callback)
		{
			mEntries.Add(new Entry { Start = start, Tween = t, Callback = callback });
			Duration = Math.Max(Duration, start + (t?.Duration ?? 0f));
			return this;
		}

		internal override void Begin()
		{
		}

		internal override void Goto(float time)
		{
			foreach (Entry e in mEntries.ToArray())
			{
				if (Killed)
				{
					return;
				}
				if (e.Done || time < e.Start - Engine.Epsilon)
				{
					continue;
				}
				e.Done = e.Tween == null || time - e.Start >= e.Tween.Duration - Engine.Epsilon;
				if (e.Tween != null)
				{
					e.Tween.Play(time - e.Start);
				}
				else
				{
					e.Callback?.Invoke();
				}
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> mPlaying = new List<Tween>();
		static GameObject mHost;

		public static Sequence Sequence()
		{
			if (mHost == null || mHost.Destroyed)
			{
				mHost = new GameObject("DOTween");
				mHost.AddComponent<Runner>();
			}
			var s = new Sequence();
			mPlaying.Add(s);
			return s;
		}

		internal static void Remove(Tween t) => mPlaying.Remove(t);

		static void Advance(float deltaTime)
		{
			foreach (Tween t in mPlaying.ToArray())
			{
				// Tweens made this frame start on the next one.
				if (t.Frame >= Engine.Frame || !mPlaying.Contains(t))
				{
					continue;
				}
				t.Elapsed += deltaTime;
				t.Play(t.Elapsed);
				if (t.Elapsed >= t.Duration - Engine.Epsilon)
				{
					mPlaying.Remove(t);
				}
			}
		}

		sealed class Runner : MonoBehaviour
		{
			void Update() => Advance(Time.deltaTime);
		}
	}

	public static class ShortcutExtensions
	{
		/// <summary>
		/// Only sequences are ever advanced in this stub, so a tween from DOMove or DORotate runs
		/// only inside a Sequence; DOTween plays such a tween on its own.
		/// </summary>
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => new Tweener(duration, () =>
		{
			Vector3 from = t.position;
			return f => t.position = f >= 1f ? endValue : Vector3.Lerp(from, endValue, f);
		});

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
			t.DORotateQuaternion(Quaternion.Euler(endValue), duration);

		public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) => new Tweener(duration, () =>
		{
			Quaternion from = t.rotation;
			return f => t.rotation = Nlerp(from, endValue, f);
		});

		// Normalized lerp the shorter way round; exactly b at the end.
		static Quaternion Nlerp(Quaternion a, Quaternion b, float f)
		{
			if (f >= 1f)
			{
				return b;
			}
			float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
			var q = new Quaternion(a.x + (s * b.x - a.x) * f, a.y + (s * b.y - a.y) * f, a.z + (s * b.z - a.z) * f, a.w + (s * b.w - a.w) * f);
			float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}
}
