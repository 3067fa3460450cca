/*
 * Builds one tutorial step out of a spotlight lightbox, a message banner and an optional arrow.
 * Setup first hides every part, then starts a coroutine that configures the LightboxController at
 * the end of the frame. The banner goes into a fixed container straight away, or, for a Dynamic
 * position, waits for OnLightboxPositioned and picks Top or Middle from the spotlight's vertical
 * position. When the lightbox callback fires, a Continue step skips the banner, hands the config
 * to the trigger view's tutorial and pops the scene with _onFinished; any other step shows the
 * banner and the arrow and calls _onFinished directly. If the controller's Setup returns false,
 * the scene is popped with no callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace DorlaRia
{
	public class UILightboxRoot : MonoBehaviour
	{
		public UILightboxController LightboxController;
		public UIMessageBox MessageBox;
		public UIArrow Arrow;
		public GameObject SpeechBubbleTip;
		public GameObject JellyBeeIllustration;
		public Transform TopBoxContainer;
		public Transform MiddleBoxContainer;
		public Transform BottomBoxContainer;
		public Transform IntroBoxContainer;
		public Canvas ViewCanvas;

		/// <summary>
		/// This is the fallback background used when a banner config names none.
		/// </summary>
		public const string TUTORIAL_PANEL_BACKGROUND = "Art/Textures/UI/ui_panel_tutorial";

		private Action _onFinished;
		private MetaTutorialBannerConfig _bannerConfig;

		/******************************************************
		 * Lifecycle
		 ******************************************************/
		private void OnValidate()
		{
			ComponentUtils.ValidateFields(this);
		}

		/******************************************************
		 * Public API
		 ******************************************************/
		public void Setup(MetaTutorialStepConfig config, SpotlightConfig spotlight, Action onFinished = null)
		{
			_onFinished = onFinished;

			Arrow.gameObject.SetActive(false);
			ViewCanvas.gameObject.SetActive(true);
			LightboxController.gameObject.SetActive(false);
			MessageBox.gameObject.SetActive(false);

			bool useTapAnywhere = config.BannerConfig.Type == LightboxType.WaitForTapAnywhere;
			// Map node targets get an overshoot of 0.2, and every other target gets 0.
			float overshoot = config.LightboxTarget.type == TutorialTargetType.MapNode ? 0.2f : 0.0f;
			// DoSetup is deferred to the end of the frame, so the banner branch below always runs
			// before it.
			StartCoroutine(SetupInNewFrame(config, spotlight, useTapAnywhere, overshoot));

			if(config.BannerConfig.Position == MessageBoxPosition.Dynamic)
			{
				_bannerConfig = config.BannerConfig;
				// RepositionBanner unsubscribes itself the first time it fires, and OnDisable
				// removes it if the root is disabled first.
				LightboxController.OnLightboxPositioned += RepositionBanner;
			}
			else
			{
				InitMessageBox(config.BannerConfig.Position, config.BannerConfig.OffsetX, config.BannerConfig.OffsetY);
			}
		}

		public void OnDisable()
		{
			// Unity's null check skips unsubscribing when the controller is missing or destroyed.
			if (LightboxController)
			{
				LightboxController.OnLightboxPositioned -= RepositionBanner;
			}
		}

		/******************************************************
		 * Private Methods
		 ******************************************************/
		private void RepositionBanner()
		{
			LightboxController.OnLightboxPositioned -= RepositionBanner;
			float verticalPos = LightboxController.GetVerticalPosition();
			// A spotlight above 0.7 moves the banner to the middle, and anything else puts it at
			// the top; for example, 0.8 gives Middle and 0.5 gives Top.
			if(verticalPos > 0.7f)
			{
				_bannerConfig.Position = MessageBoxPosition.Middle;
			}
			else
			{
				_bannerConfig.Position = MessageBoxPosition.Top;
			}

			InitMessageBox(_bannerConfig.Position, _bannerConfig.OffsetX, _bannerConfig.OffsetY);
		}

		private IEnumerator SetupInNewFrame(MetaTutorialStepConfig config, SpotlightConfig spotlight, bool allowTapOnBlockers, float overshoot)
		{
			// WaitForEndOfFrame resumes after the current frame has rendered, so the lightbox is
			// set up one step later than Setup.
			yield return new WaitForEndOfFrame();
			DoSetup(config, spotlight, allowTapOnBlockers, overshoot);
		}

		private void DoSetup(MetaTutorialStepConfig config, SpotlightConfig spotlight, bool allowTapOnBlockers, float overshoot)
		{
			// The callback passed here runs when the lightbox is ready and either shows the banner
			// and arrow or, for a Continue step, pops the scene.
			bool pushed = LightboxController.Setup(spotlight.Rect, spotlight.Scale, allowTapOnBlockers, overshoot, spotlight.ShouldTween, () =>
			{
				bool isContinueStep = TryShowMessageBox(config, config.BannerConfig.Type);

				if (!isContinueStep)
				{
					InitArrow(config.ArrowConfig, LightboxController.Reticle.rectTransform);
					if (_onFinished != null)
					{
						_onFinished();
					}
				}
				else
				{
					ISceneLoadService sceneLoader = ServiceLocator.Get<ISceneLoadService>();
					// The callback is read into a local before Pop, so the value passed is the one
					// held at this moment.
					Action finalCallback = _onFinished;
					
					sceneLoader.Pop(pushTransitionClearance: false, callback: finalCallback);
				}
			});

			// A false return means the lightbox did not take the step, so the scene is popped
			// without calling _onFinished.
			if (!pushed)
			{
				ServiceLocator.Get<ISceneLoadService>().Pop(pushTransitionClearance: false, callback: null);
				return;
			}
		}

		private void InitMessageBox(MessageBoxPosition pos, float offsetX, float offsetY)
		{
			// The box is kept hidden while it is reparented; TryShowMessageBox turns it back on
			// for steps that are not Continue steps.
			MessageBox.gameObject.SetActive(false);

			// A position that matches no case leaves the parent unchanged, but the offset below is
			// still applied.
			switch (pos)
			{
				case MessageBoxPosition.Top:
					MessageBox.gameObject.transform.SetParent(TopBoxContainer);
					break;

				case MessageBoxPosition.Middle:
					MessageBox.gameObject.transform.SetParent(MiddleBoxContainer);
					break;

				case MessageBoxPosition.Bottom:
					MessageBox.gameObject.transform.SetParent(BottomBoxContainer);
					break;

				case MessageBoxPosition.Intro:
					MessageBox.gameObject.transform.SetParent(IntroBoxContainer);
					break;
			}
			// Offsets are local to whichever container was chosen.
			MessageBox.gameObject.transform.localPosition = new Vector3(offsetX, offsetY, 0);
		}

		private void InitArrow(MetaTutorialArrowConfig arrowConf, RectTransform spotlightRefence)
		{
			// With a null arrow config, the arrow stays hidden as Setup left it.
			if(arrowConf != null)
			{
				Arrow.gameObject.SetActive(true);
				Arrow.Setup(arrowConf, spotlightRefence);
			}
		}

		private bool TryShowMessageBox(MetaTutorialStepConfig config, LightboxType type)
		{
			// The return value tells DoSetup whether this is a Continue step, which takes the pop
			// path instead of showing the arrow.
			bool continueTutorial = config.BannerConfig.Type == LightboxType.Continue;

			if (continueTutorial)
			{
				TrySetupLevelMetaGameTutorial(config);
			}
			else
			{
				MetaTutorialBannerConfig bannerConf = config.BannerConfig;
				MessageBox.gameObject.SetActive(true);

				Sprite sprite = ResourceLocator.GetSpriteForName(bannerConf.ImageName);
				// The default background is written into the banner config itself, so later reads
				// of that config see it too.
				if(string.IsNullOrEmpty(bannerConf.BackgroundImageName))
				{
					bannerConf.BackgroundImageName = TUTORIAL_PANEL_BACKGROUND;
				}
				Sprite bgSprite = ResourceLocator.GetSpriteForName(bannerConf.BackgroundImageName);
				string view = config.GetRawTriggerView();

				// The in-game narrator is used when the step's trigger view is InGameUI.
				MessageBox.Setup(sprite, bgSprite, bannerConf.GetMessage(), type, inGameNarrator: view == SceneState.InGameUI);
			}

			return continueTutorial;
		}
		
		private void TrySetupLevelMetaGameTutorial(MetaTutorialStepConfig config)
		{
			MessageBox.gameObject.SetActive(false);

			string triggerView = config.GetRawTriggerView();
			// Only LevelResult and PreGame views are looked up; for any other trigger view a
			// Continue step just hides the banner.
			if(triggerView == SceneState.LevelResult || triggerView == SceneState.PreGame)
			{
				var view = ServiceLocator.Get<ISceneLoadService>().FindView(triggerView);
				if(view.HasValue)
				{
					IJellyBeeTutorial instance = (object)view.Value as IJellyBeeTutorial;
					instance.SetupTutorial(config);
				}
			}
		}
	}
}
