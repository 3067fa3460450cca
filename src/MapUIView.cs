/*
 * Drives the map screen. Show keeps the caller's onShow instead of passing it to the base,
 * subscribes to map state changes, starts the map music, builds every area in CityView and selects
 * an area. Activate removes the start screen and pushes the MetaGameUI state, handing the saved
 * onShow to that Push.
 */
using System.Collections.Generic;

using DorlaRia;

using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
	public class MapUIView : AnimatedView
	{
		public CityView CityView;

		protected System.Action _onUIShow;

		public MapUIView()
			: base()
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
			_onUIShow = onShow;
			base.Show(param, null);
			AddListener();
			ServiceLocator.Get<IAudioService>().PlayMusic(AudioConfig.MUSIC_MAP_THEME, 1.0f);

			SetupLevelNodes();
			SelectRequiredArea();
		}
			
		public override void Hide(System.Action onHide)
		{
			RemoveListener();
			base.Hide(onHide);
		}

		public override void Activate()
		{
			base.Activate();
			// The start screen is destroyed only if the Initial view exists and is an
			// InitialUIView.
			Option<BasicView> option = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.Initial);
			if (option.HasValue)
			{
				InitialUIView initView = option.Value as InitialUIView;
				if (initView != null)
				{
					initView.DestroyStartScreen();
				}
			}
			PushMetaGame();
		}

		void PushMetaGame()
		{
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.MetaGameUI, null, _onUIShow);
		}

		void AddListener()
		{
			ServiceLocator.Get<IMapService>().OnMapStateChange += HandleMapStateChange;
		}

		void RemoveListener()
		{
			if (ServiceLocator.Has<IMapService>())
			{
				ServiceLocator.Get<IMapService>().OnMapStateChange -= HandleMapStateChange;
			}
		}

		void HandleMapStateChange()
		{
			// Every map change rebuilds all areas and reselects one, the same steps that Show
			// runs.
			SetupLevelNodes();
			SelectRequiredArea();
		}

		void SetupLevelNodes()
		{
			List<AreaModel> areas = ServiceLocator.Get<IMapService>().GetAllAreas();
			CityView.Setup(areas);
		}

		void SelectRequiredArea()
		{
			var mapService = ServiceLocator.Get<IMapService>();

			// With no selected node, the last unlocked area is chosen; otherwise the selected
			// node's area is chosen.
			if (mapService.SelectedNode == null)
			{
				mapService.SelectLastUnlockedArea();
			}
			else
			{
				mapService.SelectAreaModel(mapService.SelectedNode.AreaID);
			}
		}
	}
}
