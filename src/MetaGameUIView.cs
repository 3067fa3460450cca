/*
 * Runs the HUD over the map: resource counters, lives and coins, world hub button, notification
 * badge, starter pack button and settings icon. Show refreshes these and subscribes to map and
 * help service events, and Hide and OnDestroy remove those subscriptions. Activate enables camera
 * movement, HUD buttons and the starter pack only while this state is on top with no lightbox, and
 * Deactivate turns them off again. UpdateResourceUI runs every resource view's update inside one
 * async group that was given the caller's callback.
 */
using DorlaRia;
using DorlaRia.API;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

namespace DorlaRia
{
	public class MetaGameUIView : AnimatedView
	{
		public UIMapHUDResourceView[] ResourceViews;

		public UILivesAndCoinsHUD LivesAndCoinsHud;

		[SerializeField]
		GameObject WorldButtonGO;

		public UIExceptionReporter ExceptionReporter;

		public Image NotificationIcon;

		public Image SettingsButtonIcon;

		public UIStarterPackButton StarterPackButton;

		[SerializeField] MissionsUINotifier _missionsNotifier;

		public MetaGameUIView()
			:base()
		{
		}

		protected override void OnValidate()
		{
			base.OnValidate();
		}

		protected void OnDestroy()
		{
			RemoveListener();
		}
			
		public override void Show(object param, System.Action onShow)
		{
			base.Show(param, onShow);
			AddListener();
			ServiceLocator.Get<IAudioService>().PlayMusic(AudioConfig.MUSIC_MAP_THEME, 1.0f);
			// On show, resources display their past state with no animation.
			UpdateResourceUI(true, false);
			UpdateWorldButton();
			UpdateNotificationIcon();
			if (!ExceptionReporter.gameObject.activeSelf)
			{
				ExceptionReporter.gameObject.SetActive(true);
			}
			SetupLivesAndCoinsHud();
			ViewCanvasGroup.blocksRaycasts = true;
			_missionsNotifier.UpdateUI();
		}

		void SetupLivesAndCoinsHud()
		{
			var config = new LivesAndCoinsHUDConfig(SceneState.MetaGameUI);
			config.ShowPastState = true;
			// Registered on Show and unregistered on Hide, so each Show must be paired with a
			// Hide.
			LivesAndCoinsHud.Register(config);
		}

		public override void Hide(System.Action onHide)
		{
			LivesAndCoinsHud.Unregister();
			RemoveListener();
			base.Hide(onHide);
		}

		public override void Activate()
		{
			base.Activate();

			Option<BasicView> option = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.Initial);
			if (option.HasValue)
			{
				InitialUIView initView = option.Value as InitialUIView;
				if (initView != null)
				{
					initView.DestroyStartScreen();
				}
			}

			LivesAndCoinsHud.ActivateButtons(true, true);

			bool isLightboxViewShown = ServiceLocator.Get<ISceneLoadService>().IsLightboxViewShown();
			bool isNotTopState = !ServiceLocator.Get<ISceneLoadService>().IsTopState(SceneState.MetaGameUI);

			// Camera movement and the starter pack are allowed only when no lightbox is shown and
			// MetaGameUI is the top scene state.
			TryEnableMapControls(!isLightboxViewShown && !isNotTopState);
			SetupStarterPackButton(!isLightboxViewShown && !isNotTopState);
			// Settings and notification icons are set back to full opacity on every activation.
			FadeSettingsButtonAndNotificationIcon(1f);
		}

		/// <summary>
		/// Will not show starter pack button if view is on top OR a lightbox view is present
		/// </summary>
		void SetupStarterPackButton(bool allowedToShow)
		{
			if (!allowedToShow)
			{
				StarterPackButton.gameObject.SetActive(false);
				return;
			}

			StarterPackButton.Setup();
			StarterPackButton.gameObject.SetActive(true);
		}

		void TryEnableMapControls(bool enableState)
		{
			MapCameraControl mapCameraView = MonoSingletons.Get<MapCameraControl>(false);

			// When no MapCameraControl is found, nothing is changed.
			if (mapCameraView != null)
			{
				mapCameraView.DisableUserMovement = !enableState;
			}
		}

		void FadeSettingsButtonAndNotificationIcon(float alpha)
		{
			// Only alpha is replaced; the existing RGB values are kept.
			NotificationIcon.color =  new Color (NotificationIcon.color.r, NotificationIcon.color.g, NotificationIcon.color.b, alpha);
			SettingsButtonIcon.color = new Color (SettingsButtonIcon.color.r, SettingsButtonIcon.color.g, SettingsButtonIcon.color.b, alpha);
		}

		public override void Deactivate()
		{
			// Mirrors Activate, locking everything it enabled before the base deactivation runs.
			TryEnableMapControls(false);
			LivesAndCoinsHud.ActivateButtons(false, false);
			SetupStarterPackButton(false);
			base.Deactivate();
		}

		void UpdateWorldButton()
		{
			if (WorldButtonGO != null)
			{
				var showWorldHub = ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.WorldHub);

				// World hub is mainly for World 02
				if (showWorldHub)
				{
					var currentWorld = ServiceLocator.Get<IMapService>().CurrentWorld;

					// With the feature on, the button shows from world ID 2 onward, or in world 1
					// once it is completed; an unfinished world 1 hides it.
					showWorldHub = currentWorld.ID > 1 || currentWorld.IsCompleted;
				}

				WorldButtonGO.SetActive(showWorldHub);
			}
		}

		void UpdateNotificationIcon()
		{
			int totalNotifications =  ServiceLocator.Get<IHelpService>().NotificationCount;
			NotificationIcon.gameObject.SetActive(totalNotifications > 0);
		}

		void AddListener()
		{
			ServiceLocator.Get<IMapService>().OnMapStateChange += UpdateWorldButton;
			ServiceLocator.Get<IHelpService>().OnNotificationCountUpdated += UpdateNotificationIcon;
		}

		void RemoveListener()
		{
			if (ServiceLocator.Has<IMapService>())
			{
				ServiceLocator.Get<IMapService>().OnMapStateChange -= UpdateWorldButton;
			}

			if (ServiceLocator.Has<IHelpService>())
			{
				ServiceLocator.Get<IHelpService>().OnNotificationCountUpdated -= UpdateNotificationIcon;
			}
		}

		public void UpdateResourceUI(bool showPastState, bool shouldAnimate, System.Action onUpdateFinished = null)
		{
			AsyncActionGroup asyncGroup = ServiceLocator.Get<IScheduler>().CreateAsyncActionGroup();
			asyncGroup.Init(onUpdateFinished);

			foreach (UIMapHUDResourceView resourceView in ResourceViews)
			{
				// Each view is captured per iteration, and asyncGroup.ReceiveCallback is its
				// completion callback, so the group that Init gave onUpdateFinished collects every
				// view's report.
				UIMapHUDResourceView localViewReferenceCopy = resourceView;
				asyncGroup.Add(() => localViewReferenceCopy.UpdateUI(showPastState, shouldAnimate, asyncGroup.ReceiveCallback));
			}

			asyncGroup.Play();
		}

		public void OnSettingsButtonPressed()
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1f, 0.0f);
			MetaGame.ShowSettings();
		}

		public void OnWorldButtonPressed()
		{
			// Presses are ignored while the button is not active in the hierarchy.
			if (WorldButtonGO.activeInHierarchy)
			{
				ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT, 1f, 0.0f);
				Worlds.ShowWorldHub();
			}
		}
	}
}
