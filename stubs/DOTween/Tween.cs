// DOTween stand-in: the tween base (timing, loops, callbacks, kill) and the value tweener.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Ignore, Full3D }

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease easeType;
		internal bool isIndependentUpdate;
		internal bool isRelative;
		internal bool autoKill = true;
		internal TweenCallback onStart, onComplete, onKill;

		internal Sequence parent;
		internal float sequenceStart;
		internal bool active = true;
		internal bool playing = true;
		internal bool started;
		internal bool completeFired;
		internal float elapsedDelay;
		internal float position;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		// Captures the start values; called once, when the tween first renders.
		internal abstract void Startup();

		// Shows the tween at a time inside one loop (0..duration); loop counts the loops done.
		internal abstract void Render(float loopTime, int loop);

		// Moves to a position on the whole timeline (delay excluded) and fires the callbacks
		// that this passes. Returns true when the end is reached.
		internal bool Goto(float to)
		{
			float full = FullDuration;
			position = Math.Max(0f, Math.Min(to, full));
			if (!started)
			{
				started = true;
				Startup();
				Fire(onStart);
			}
			int loop = 0;
			float loopTime = duration;
			if (duration > 0f)
			{
				loop = (int)(position / duration);
				loopTime = position - loop * duration;
				if (loops > 0 && loop >= loops)
				{
					loop = loops - 1;
					loopTime = duration;
				}
				if (loopType == LoopType.Yoyo && loop % 2 == 1)
					loopTime = duration - loopTime;
			}
			Render(loopTime, loop);
			if (position < full)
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
			if (!active || !playing)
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
			{
				playing = false;
				if (autoKill)
					DoKill();
			}
		}

		internal void DoComplete()
		{
			if (!active || parent != null || loops < 0)
				return;
			elapsedDelay = delay;
			MoveTo(FullDuration);
		}

		internal void DoKill()
		{
			if (!active)
				return;
			active = false;
			playing = false;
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
	// progress (0..1); its argument says whether the tween runs From the given value.
	public class Tweener : Tween
	{
		internal Func<bool, Action<float>> setup;
		internal TweenCallback<int> onWaypointChange;
		Action<float> apply;

		internal Tweener(object target, float duration, Func<bool, Action<float>> setup)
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
				apply = setup(false);
		}

		internal override void Render(float loopTime, int loop)
		{
			apply(EaseCurves.Evaluate(easeType, duration > 0f ? loopTime / duration : 1f));
		}
	}
}
