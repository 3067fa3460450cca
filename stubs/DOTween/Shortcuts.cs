// DOTween stand-in: the shortcut extensions (DOMove, DOScale, DOFade, DOPath, DOPunchScale,
// DOShakePosition, ...). Each tween's target is the object it was called on.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// Seeded with a fixed value, so each run draws the same shake offsets in the same order,
		/// whereas DOTween itself draws them from Unity's random generator.
		/// </summary>
		static readonly System.Random shakeRandom = new System.Random(1);

		static Tweener Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Values.Make(target, getter, setter, endValue, duration, Values.Lerp);
		}

		static Tweener Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping = false)
		{
			DOSetter<Vector3> set = setter;
			if (snapping)
				set = v => setter(new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)));
			return Values.Make(target, getter, set, endValue, duration, Values.Lerp);
		}

		static Tweener Alpha(object target, DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return Float(target, () => getter().a, a =>
			{
				Color c = getter();
				c.a = a;
				setter(c);
			}, endValue, duration);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		// Moves by an offset, adding to what other tweens do to the same position.
		public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 applied = Vector3.zero;
				return p =>
				{
					Vector3 now = byValue * p;
					target.position += now - applied;
					applied = now;
				};
			});
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return Float(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration);
		}

		// Scale swings around its start by punch, fading out, and returns to the start.
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Tweener tw = new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return p =>
				{
					float swing = (float)Math.Sin(p * vibrato * Math.PI) * (1f - p);
					if (swing < 0f)
						swing *= elasticity;
					target.localScale = start + punch * swing;
				};
			});
			tw.easeType = Ease.Linear;
			return tw;
		}

		// The camera jumps between random points around its start (shrinking when fadeOut) and
		// returns to the start.
		public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
		{
			Transform t = target.transform;
			Tweener tw = new Tweener(target, duration, () =>
			{
				Vector3 start = t.localPosition;
				int count = Math.Max(2, (int)Math.Round(vibrato * duration));
				Vector3[] points = new Vector3[count + 1];
				double angle = shakeRandom.NextDouble() * 360.0;
				for (int i = 1; i < count; i++)
				{
					float size = fadeOut ? strength * (1f - (float)i / count) : strength;
					angle += 180.0 + (shakeRandom.NextDouble() * 2.0 - 1.0) * randomness;
					double rad = angle * Math.PI / 180.0;
					points[i] = new Vector3((float)Math.Cos(rad) * size, (float)Math.Sin(rad) * size, 0f);
				}
				return p =>
				{
					float at = Mathf.Clamp01(p) * count;
					int i = Math.Min((int)at, count - 1);
					t.localPosition = start + Values.Lerp(points[i], points[i + 1], at - i);
				};
			});
			tw.easeType = Ease.Linear;
			return tw;
		}

		// Follows the path from the current position through the given points at an even speed;
		// OnWaypointChange gets the index of the last point passed (0 is the start).
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
			PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			Tweener tw = null;
			tw = new Tweener(target, duration, () =>
			{
				List<Vector3> points = new List<Vector3> { target.position };
				points.AddRange(path);
				// Segment lengths here are straight-line distances between the points, for
				// CatmullRom paths too, and resolution, pathMode and gizmoColor are ignored,
				// whereas DOTween uses resolution to sample each curved segment when measuring the
				// path.
				float[] lengths = new float[points.Count];
				for (int i = 1; i < points.Count; i++)
					lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
				int waypoint = -1;
				return p =>
				{
					int last = points.Count - 1;
					float along = Mathf.Clamp01(p) * lengths[last];
					int i = 0;
					while (i < last - 1 && along > lengths[i + 1])
						i++;
					float segment = last == 0 ? 0f : lengths[i + 1] - lengths[i];
					float u = segment > 0f ? (along - lengths[i]) / segment : 1f;
					target.position = last == 0 ? points[0] : PathPoint(points, i, u, pathType);
					int passed = p >= 1f ? last : i;
					if (passed != waypoint)
					{
						waypoint = passed;
						if (tw.onWaypointChange != null)
							tw.onWaypointChange(passed);
					}
				};
			});
			return tw;
		}

		static Vector3 PathPoint(List<Vector3> pts, int i, float u, PathType pathType)
		{
			Vector3 p1 = pts[i], p2 = pts[i + 1];
			if (pathType == PathType.Linear)
				return Values.Lerp(p1, p2, u);
			Vector3 p0 = i > 0 ? pts[i - 1] : p1;
			Vector3 p3 = i + 2 < pts.Count ? pts[i + 2] : p2;
			float u2 = u * u, u3 = u2 * u;
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
		}
	}
}
