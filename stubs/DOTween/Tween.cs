// DOTween stand-in: the tween base (timing, callbacks, kill) and the value tweener.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D }

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal Ease easeType;
		internal TweenCallback onStart, onComplete, onKill;

		internal Sequence parent;
		internal float sequenceStart;
		internal bool active = true;
		internal bool started;
		internal bool completeFired;
		internal float elapsedDelay;
		internal float position;

		// Captures the start values; called once, when the tween first renders.
		internal abstract void Startup();

		// Shows the tween at a time (0..duration).
		internal abstract void Render(float time);

		// Moves to a position on the whole timeline (delay excluded) and fires the callbacks
		// that this passes. Returns true when the end is reached.
		internal bool Goto(float to)
		{
			position = Math.Max(0f, Math.Min(to, duration));
			if (!started)
			{
				started = true;
				Startup();
				Fire(onStart);
			}
			Render(position);
			if (position < duration)
				return false;
			if (!completeFired)
			{
				completeFired = true;
				Fire(onComplete);
			}
			return true;
		}

		// One frame of a tween that is not inside a sequence.
		internal void Update(float dt)
		{
			if (!active)
				return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay)
					return;
				dt = elapsedDelay - delay;
			}
			MoveTo(position + dt);
		}

		void MoveTo(float to)
		{
			if (Goto(to) && active)
				DoKill();
		}

		internal void DoComplete()
		{
			if (!active || parent != null)
				return;
			elapsedDelay = delay;
			MoveTo(duration);
		}

		internal void DoKill()
		{
			if (!active)
				return;
			active = false;
			KillChildren();
			Fire(onKill);
		}

		internal virtual void KillChildren() { }

		internal bool TargetDestroyed()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal static void Fire(TweenCallback callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}

	// A tween of one value: setup captures the start and returns what applies an eased
	// progress (0..1).
	public class Tweener : Tween
	{
		internal Func<Action<float>> setup;
		internal TweenCallback<int> onWaypointChange;
		Action<float> apply;

		internal Tweener(object target, float duration, Func<Action<float>> setup)
		{
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			easeType = Ease.OutQuad;
			TweenManager.Add(this);
		}

		internal override void Startup()
		{
			if (apply == null)
				apply = setup();
		}

		internal override void Render(float time)
		{
			apply(EaseCurves.Evaluate(easeType, duration > 0f ? time / duration : 1f));
		}
	}
}
