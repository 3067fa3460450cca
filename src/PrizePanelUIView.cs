/*
 * Shows a reward panel for a PrizePanelConfig, sorting its rewards into soft, hard and mid
 * currency before handing them to UIPrizePanelRoot. When the player confirms, a flag stops repeat
 * taps and any active lightbox is popped first. After that, input is blocked, the prizes are flown
 * out and the panel is hidden. Once the fly animations finish, the view pops itself and refreshes
 * the meta game scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class PrizePanelUIView : AnimatedView
	{
		// FIELDS
		private bool _buttonPressed = false;
		private List<Resource> _soft;
		private Resource _hard;
		private Resource _mid;

		// PROPERTIES
		public UIPrizePanelRoot PrizePanelRoot;

		// Source of Mid currency, if appropriate.
		private Transform _factoryReference = null;

		// METHODS
		protected override void OnValidate()
		{
		        base.OnValidate();
		        JPDebug.ValidatePropertyAsserted(this, PrizePanelRoot);
		}

		public override void Show(object param, Action onShow)
		{
			SetupPrizePanel(param);
			base.Show(param, onShow);
		}

		private void SetupPrizePanel(object param)
		{
			PrizePanelConfig config = param as PrizePanelConfig;
			List<Resource> resourcesList = config.Rewards;
			// A null reward list logs an error and returns before the stored prizes are reset or
			// the panel is activated.
			if (resourcesList == null)
			{
				Debug.LogError("PrizePanelUIView: invalid List<Resource> passed in.");
				return;
			}
			// Weed out all tokens, extracting soft tokens to be robust against
			// what is passed in (this is code we can recycle for other such popups).
			_soft = null;
			// The stored prizes are cleared first, so a reused view does not carry rewards over
			// from an earlier Show.
			_hard = null;
			_mid = null;
			_factoryReference = null;
			// If several hard or mid entries are passed, only the last of each is kept. Every
			// other type goes into the soft list, which stays null when there are none.
			foreach (Resource resource in resourcesList)
			{
				Resource newResource = new Resource(resource.type, resource.amount, resource.currencyIconName);
				switch (resource.type)
				{
				case ResourceType.HardCurrency:
					_hard = newResource;
					break;
				case ResourceType.MidCurrency:
					_mid = newResource;
					// The factory lookup runs only when a mid reward is present. If no factory is
					// found, _factoryReference stays null and the mid prize is later skipped by
					// the fly step.
					FindFactory();
					break;
				default:
					if (_soft == null)
					{
						_soft = new List<Resource>();
					}
					_soft.Add(resource);
					break;
				}
			}
			PrizePanelRoot.gameObject.SetActive(true);
			PrizePanelRoot.Setup(_soft, _hard, _mid, config.BonusRewardsByType);
		}

		public override void Activate()
		{
			IAudioService audioService = ServiceLocator.Get<IAudioService>();
			audioService.PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_IN, 
				1, 
				AudioConfig.UI_SLIDE_DELAY);

			base.Activate();
			// Re-arms the button guard each time the view is activated.
			_buttonPressed = false;
		}

		public override void Hide(Action onHide)
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT, 
			                                            1, 
			                                            AudioConfig.UI_SLIDE_DELAY);

			base.Hide(onHide);
		}

		public void OnButtonPressed()
		{
			// Ignored once already handled or while PlayingGameSceneOnly is set, so repeated taps
			// start the flow only once.
			if(_buttonPressed || API.LifeCycle.PlayingGameSceneOnly)
			{
				return;
			}

			_buttonPressed = true;

			ServiceLocator.Get<ITrackingService>().TrackFunnelRewardsOK();

			Option<BasicView> lightboxView = ServiceLocator.Get<ISceneLoadService>()
				.FindView(SceneState.Lightbox); 

			// An active lightbox is popped first and the flow continues in its callback; otherwise
			// the flow runs immediately.
			if(lightboxView.HasValue && lightboxView.Value.IsActive)
			{
				ServiceLocator.Get<ISceneLoadService>().Pop(false, HandleButtonPressed);
			}
			else
			{
				HandleButtonPressed();
			}
		}

		private void HandleButtonPressed()
		{
			ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
			MonoSingletons.Get<UIInteractionBlocker>().Block();

			_buttonPressed = true;

			StartAnimatingPrizes();
			HidePrizePanel();
		}
		
		private void HidePrizePanel()
		{
			PrizePanelRoot.gameObject.SetActive(false);
		}

		private void StartAnimatingPrizes()
		{
			// Prizes fly relative to this view's transform, and the mid prize flies toward the
			// factory found during setup. FinishAnimatingPrizes is the group's finish callback.
			PrizePanelRoot.FlyResources(FinishAnimatingPrizes, transform, _factoryReference);
		}

		private void FinishAnimatingPrizes()
		{
			ServiceLocator.Get<ISceneLoadService>().Pop(true, () => API.UIUpdates.UpdateMetaGameScene(false, true));
		}

		/// <summary>
		/// Finds the factory closest to the selected map node, then its prefab on the map. If
		/// either lookup fails, _factoryReference is left unchanged.
		/// </summary>
		private void FindFactory()
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			Option<NodeModel> maybeNodeModel = mapService.TryGetClosestFactoryToNode(mapService.SelectedNode);
			if (maybeNodeModel.HasValue)
			{
				NodeModel model = maybeNodeModel.Value;
				Option<MapNodePrefabScript> prefabOption = MonoSingletons.Get<MapNodeMonitor>().Get(model.BranchName, 
								model.Index);
				if (prefabOption.HasValue)
				{
					_factoryReference = prefabOption.Value.transform;
				}
			}
		}
	}
}
