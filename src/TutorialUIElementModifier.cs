/*
 * Ties a piece to a tutorial UI element. Configure adds a TutorialUIElement and creates an object
 * with a RectTransform under the trigger view's canvas, anchored at the piece's viewport position.
 * It then registers the element with the monitor singleton, and OnDestroy unregisters it and
 * destroys that object. Collecting the piece pops a lightbox view if one is shown.
 */
using UnityEngine;

namespace DorlaRia
{
	public class TutorialUIElementModifier : BasicModifier
	{
		TutorialUIElement _tutorialElement;
		GameObject _rectObject;

		public TutorialUIElementModifier()
		{
			Type = ModifierType.TutorialUIElement;
		}

		public override void Configure(ModifierConfig config)
		{
			base.Configure(config);
			var elementConfig = config as TutorialUIElementModifierConfig;

			if (elementConfig != null)
			{
				_tutorialElement = gameObject.AddComponent<TutorialUIElement>();
				Option<BasicView> basicViewOption = ServiceLocator.Get<ISceneLoadService>().FindView(elementConfig.TriggerView);

				// A trigger view that cannot be found throws ConfigException, and nothing more is
				// created.
				if (!basicViewOption.HasValue)
				{
					throw new ConfigException(string.Format("Trying to show a tutorial step for a scene that can't be found: {0}", elementConfig.TriggerView));
				}

				Canvas canvas = basicViewOption.Value.ViewCanvas;
				_rectObject = new GameObject();
				_rectObject.name = "TutorialUIElementRectTransform";
				var rectTransform = _rectObject.AddComponent<RectTransform>();
				_rectObject.transform.SetParent(canvas.gameObject.transform);
				// Reparenting keeps the world scale by default, so the local scale is set back to
				// one.
				_rectObject.transform.localScale = Vector3.one;
				Vector3 worldPosition = gameObject.transform.position;
				Vector3 viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
				// Using the same viewport point, in 0 to 1 screen fractions, for both anchors pins
				// the element to the piece's screen position at configure time; a piece at screen
				// centre gives anchors of (0.5, 0.5).
				rectTransform.anchorMin = viewportPosition;
				rectTransform.anchorMax = viewportPosition;
				_tutorialElement.RectTransform = rectTransform;
				_tutorialElement.UIElement = elementConfig.UiElement;
				var monitor = MonoSingletons.Get<TutorialUIElementMonitor>();
				monitor.Register(_tutorialElement);
			}
		}

		void OnDestroy()
		{
			// Cleanup is skipped entirely when the monitor singleton no longer exists.
			if (MonoSingletons.Has<TutorialUIElementMonitor>())
			{
				var monitor = MonoSingletons.Get<TutorialUIElementMonitor>();
				monitor.UnRegister(_tutorialElement);
				Object.Destroy(_rectObject);
			}
		}

		public override void GetCollected(CollectionReason collectionReason)
		{
			base.GetCollected(collectionReason);
			CompleteTutorialStep();
		}

		public void CompleteTutorialStep()
		{
			if (ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown())
			{
				ServiceLocator.Get<ISceneLoadService>().Pop(false);
			}
		}
	}
}
