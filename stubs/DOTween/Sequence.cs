// DOTween stand-in: Sequence, a timeline of tweens, intervals and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		class Cue
		{
			public float time;
			public TweenCallback callback;
			public bool fired;
		}

		// Kept in timeline order (stable for equal start times).
		readonly List<Tween> children = new List<Tween>();
		readonly List<Cue> cues = new List<Cue>();
		internal float lastInsertTime;
		float lastTime;
		int lastLoop;

		internal Sequence()
		{
			easeType = Ease.Linear;
			TweenManager.Add(this);
		}

		internal void DoInsert(float at, Tween t)
		{
			t.parent = this;
			if (t.loops < 0)
				t.loops = 1;
			t.sequenceStart = at + t.delay;
			int i = children.Count;
			while (i > 0 && children[i - 1].sequenceStart > t.sequenceStart)
				i--;
			children.Insert(i, t);
			lastInsertTime = at;
			duration = System.Math.Max(duration, t.sequenceStart + t.FullDuration);
		}

		internal void DoAppendInterval(float interval)
		{
			lastInsertTime = duration;
			duration += interval;
		}

		internal override void Startup() { }

		internal override void Render(float loopTime, int loop)
		{
			if (loop != lastLoop)
			{
				if (loopType == LoopType.Restart)
				{
					RenderTimeline(duration);
					RenderTimeline(0f);
					ResetCues();
				}
				lastLoop = loop;
			}
			float p = duration > 0f ? loopTime / duration : 1f;
			RenderTimeline(EaseCurves.Evaluate(easeType, p) * duration);
		}

		void RenderTimeline(float time)
		{
			bool forward = time >= lastTime;
			lastTime = time;
			if (forward)
			{
				foreach (Tween t in children.ToArray())
					if (time >= t.sequenceStart)
						RenderChild(t, time - t.sequenceStart);
				foreach (Cue cue in cues.ToArray())
				{
					if (!cue.fired && cue.time <= time)
					{
						cue.fired = true;
						Fire(cue.callback);
					}
				}
			}
			else
			{
				Tween[] list = children.ToArray();
				for (int i = list.Length - 1; i >= 0; i--)
					if (list[i].started)
						RenderChild(list[i], System.Math.Max(0f, time - list[i].sequenceStart));
			}
		}

		static void RenderChild(Tween t, float local)
		{
			if (!t.active || t.TargetDestroyed())
				return;
			local = System.Math.Min(local, t.FullDuration);
			if (t.started && t.position == local)
				return;
			t.Goto(local);
		}

		void ResetCues()
		{
			foreach (Cue cue in cues)
				cue.fired = false;
			foreach (Tween t in children)
			{
				t.completeFired = false;
				(t as Sequence)?.ResetCues();
			}
		}

		internal override void KillChildren()
		{
			foreach (Tween t in children.ToArray())
				t.DoKill();
		}
	}
}
