// DOTween stand-in: Sequence, a timeline of tweens and intervals played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		// Kept in timeline order (stable for equal start times).
		readonly List<Tween> children = new List<Tween>();
		internal float lastInsertTime;
		float lastTime;

		internal Sequence()
		{
			easeType = Ease.Linear;
			TweenManager.Add(this);
		}

		internal void DoInsert(float at, Tween t)
		{
			t.parent = this;
			t.sequenceStart = at + t.delay;
			int i = children.Count;
			while (i > 0 && children[i - 1].sequenceStart > t.sequenceStart)
				i--;
			children.Insert(i, t);
			lastInsertTime = at;
			duration = System.Math.Max(duration, t.sequenceStart + t.duration);
		}

		internal void DoAppendInterval(float interval)
		{
			lastInsertTime = duration;
			duration += interval;
		}

		internal override void Startup() { }

		internal override void Render(float time)
		{
			float p = duration > 0f ? time / duration : 1f;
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
			local = System.Math.Min(local, t.duration);
			if (t.started && t.position == local)
				return;
			t.Goto(local);
		}

		internal override void KillChildren()
		{
			foreach (Tween t in children.ToArray())
				t.DoKill();
		}
	}
}
