// DOTween stand-in: how a value tweener is built from a getter and a setter.
using System;
using UnityEngine;

namespace DG.Tweening
{
	internal static class Values
	{
		internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> lerp)
		{
			return new Tweener(target, duration, () =>
			{
				T a = getter();
				return p => setter(lerp(a, endValue, p));
			});
		}

		// Unclamped, so eases that overshoot (Back, Elastic) pass the end value.
		internal static float Lerp(float a, float b, float p) { return a + (b - a) * p; }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) { return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p)); }
	}
}
