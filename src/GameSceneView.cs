/*
 * Shows the game view, then pushes the in-game UI state with no parameter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class GameSceneView : BasicView
	{
		public override void Show (object param, Action onShow)
		{
			base.Show (param, onShow);

			MSService.Push(SceneState.InGameUI, null);
		}
	}
}
