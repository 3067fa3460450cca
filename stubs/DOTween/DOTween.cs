// DOTween stand-in: the DOTween entry points (Sequence, To, Kill) and the tween setting and
// control extensions.
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp, (a, b) => a + b);
		}

		// A virtual tween: only a setter, fed from startValue to endValue.
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, duration, from =>
			{
				float a = startValue, b = endValue;
				if (from)
				{
					a = endValue;
					b = startValue;
				}
				return p => setter(Values.Lerp(a, b, p));
			});
		}

		// Kills the live tweens (not those inside a sequence) whose target is the given object.
		public static int Kill(object targetOrId, bool complete = false)
		{
			int count = 0;
			foreach (Tween t in TweenManager.TopLevel())
			{
				if (t.active && Equals(t.target, targetOrId))
				{
					t.Kill(complete);
					count++;
				}
			}
			return count;
		}

		public static int KillAll(bool complete = false)
		{
			int count = 0;
			foreach (Tween t in TweenManager.TopLevel())
			{
				if (t.active)
				{
					t.Kill(complete);
					count++;
				}
			}
			return count;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t.loopType); }

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (!t.started)
			{
				t.loops = loops == 0 ? 1 : loops;
				t.loopType = loopType;
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { return t.SetRelative(true); }
		public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.started) t.isRelative = isRelative; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

		// Tweens are never pooled here.
		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tweener { t.onWaypointChange = action; return t; }

		// Jumps the target to the given value now and tweens it back to where it was.
		public static Tweener From(this Tweener t)
		{
			if (!t.started)
				t.MakeFrom();
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t) { s.DoInsert(s.duration, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { s.DoInsert(s.lastInsertTime, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.DoInsert(atPosition, t); return s; }

		public static Sequence Prepend(this Sequence s, Tween t)
		{
			s.Shift(t.delay + t.FullDuration);
			s.DoInsert(0f, t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval) { s.DoAppendInterval(interval); return s; }
		public static Sequence PrependInterval(this Sequence s, float interval) { s.Shift(interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.DoInsertCallback(s.duration, callback); return s; }
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) { s.DoInsertCallback(atPosition, callback); return s; }
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t.active && !t.completeFired)
				t.playing = true;
			return t;
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.playing = false;
			return t;
		}

		public static void Restart(this Tween t, bool includeDelay = true)
		{
			if (!t.active || t.parent != null)
				return;
			t.Rewind();
			if (!includeDelay)
				t.elapsedDelay = t.delay;
			t.playing = true;
		}

		public static void Complete(this Tween t) { t.DoComplete(); }

		// A tween inside a sequence is killed with its sequence only.
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t.parent != null)
				return;
			if (complete)
				t.DoComplete();
			t.DoKill();
		}

		public static bool IsActive(this Tween t) { return t.active; }
		public static bool IsPlaying(this Tween t) { return t.active && t.playing; }
		public static bool IsComplete(this Tween t) { return t.completeFired; }
		public static float Duration(this Tween t, bool includeLoops = true) { return includeLoops ? t.FullDuration : t.duration; }
	}
}
