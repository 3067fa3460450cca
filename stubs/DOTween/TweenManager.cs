// DOTween stand-in: the updater. One hidden DontDestroyOnLoad object, made on the first tween,
// advances every live tween from its Update with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal static class TweenManager
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		internal static void Add(Tween t)
		{
			if (runner == null)
			{
				// A runner that was destroyed means the world was reset: its tweens go with it.
				if (!ReferenceEquals(runner, null))
					tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(t);
		}

		// The tweens not inside a sequence that are still alive; none once the world was reset.
		internal static List<Tween> TopLevel()
		{
			tweens.RemoveAll(t => !t.active || t.parent != null || runner == null);
			return new List<Tween>(tweens);
		}

		internal static void Update()
		{
			foreach (Tween t in TopLevel())
			{
				if (!t.active)
					continue;
				try
				{
					if (t.TargetDestroyed())
						t.DoKill();
					else
						t.Update(Time.deltaTime);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					t.DoKill();
				}
			}
		}
	}

	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			TweenManager.Update();
		}
	}
}
