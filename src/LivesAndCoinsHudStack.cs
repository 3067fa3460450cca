/*
 * Keeps HUDs in the order they were added and treats the last one as the top. UpdateUI refreshes
 * every lower HUD without past state or animation, then passes the caller's past-state, animation
 * and completion callback only to the top one. Null entries are logged and skipped. On an empty
 * stack nothing runs, so onUpdateFinished is then never called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
	public class LivesAndCoinsHudStack : MonoBehaviour
	{
		private readonly List<UILivesAndCoinsHUD> _stack = new List<UILivesAndCoinsHUD>();

		public void UpdateUI(bool showPastState, bool shouldAnimate, Action onUpdateFinished)
		{
			if(_stack != null && _stack.Count > 0)
			{
				UpdateHudsOnBottom();

				UpdateHudOnTop(showPastState, shouldAnimate, onUpdateFinished);
			}
		}

		private void UpdateHudsOnBottom()
		{
			for(int i = 0; i < _stack.Count - 1; i++)
			{
				if(_stack[i] != null)
					_stack[i].UpdateUI(false, false);
				else
					JPDebug.LogWarning("LivesAndCoinsHud", "Null LivesAndCoinsHud found");
			}
		}

		private void UpdateHudOnTop(bool showPastState, bool shouldAnimate, Action onUpdateFinished)
		{
			var winningHud = _stack[_stack.Count - 1];

			if(winningHud != null)
				winningHud.UpdateUI(showPastState, shouldAnimate, onUpdateFinished);
			else
				JPDebug.LogWarning("LivesAndCoinsHud", "Null LivesAndCoinsHud found");
		}

		public void Add(UILivesAndCoinsHUD livesAndCoinsHud)
		{
			_stack.Add(livesAndCoinsHud);
		}

		public void Remove(UILivesAndCoinsHUD livesAndCoinsHud)
		{
			// Removes only the first matching entry, so a HUD added twice stays once.
			_stack.Remove(livesAndCoinsHud);
		}
	}
}
