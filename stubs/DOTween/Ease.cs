// DOTween stand-in: the Ease values and their curves (the standard In/Out/InOut families).
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Unlike DOTween, whose Ease also lists Flash, InFlash, OutFlash, InOutFlash and internal
	/// values, this enum ends at InOutBounce; EaseCurves finds each family's In, Out and InOut
	/// curve by its place in this order.
	/// </summary>
	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce,
	}

	internal static class EaseCurves
	{
		// Eased progress for a linear progress t in 0..1. Unset falls back to OutQuad.
		internal static float Evaluate(Ease ease, float t)
		{
			if (ease == Ease.Linear)
				return t;
			if (ease < Ease.InSine || ease > Ease.InOutBounce)
				ease = Ease.OutQuad;
			int family = (ease - Ease.InSine) / 3;
			int kind = (ease - Ease.InSine) % 3;
			if (kind == 0)
				return In(family, t);
			if (kind == 1)
				return 1f - In(family, 1f - t);
			return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
		}

		// The "In" curve of each family, in the order of the enum.
		static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1: return t * t;
				case 2: return t * t * t;
				case 3: return t * t * t * t;
				case 4: return t * t * t * t * t;
				case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case 7:
					if (t <= 0f || t >= 1f)
						return t;
					return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
				case 8: return 2.70158f * t * t * t - 1.70158f * t * t;
				default: return 1f - BounceOut(1f - t);
			}
		}

		static float BounceOut(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d)
				return n * t * t;
			if (t < 2f / d)
				return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d)
				return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}
	}
}
