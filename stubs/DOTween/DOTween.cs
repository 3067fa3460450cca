// DOTween stand-in: the DOTween entry points (Sequence, To, KillAll) and the tween setting and
// control extensions.
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Values.Make(null, getter, setter, endValue, duration, Values.Lerp);
		}

		// A virtual tween: only a setter, fed from startValue to endValue.
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, duration, () => p => setter(Values.Lerp(startValue, endValue, p)));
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

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }

		// Tweens are never pooled here.
		public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween { return t; }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

		public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tweener { t.onWaypointChange = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.DoInsert(s.duration, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { s.DoInsert(s.lastInsertTime, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.DoInsert(atPosition, t); return s; }

		public static Sequence AppendInterval(this Sequence s, float interval) { s.DoAppendInterval(interval); return s; }
	}

	public static class TweenExtensions
	{
		// Tweens play from the start; nothing pauses them.
		public static T Play<T>(this T t) where T : Tween { return t; }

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
	}
}
