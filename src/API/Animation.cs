using System;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

namespace DorlaRia.API
{
	public static class Animation
	{
#if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID 
		public static void ShowTestLightBox(UIElement element, string message, MessageBoxPosition position)
		{
			var lightBoxConfig = new MetaTutorialStepConfig();
			lightBoxConfig.LightboxTarget = new MetaTutorialTargetConfig();
			lightBoxConfig.LightboxTarget.TargetUIElement = element;
			lightBoxConfig.LightboxTarget.type = TutorialTargetType.Ui;
			lightBoxConfig.LightboxTarget.shouldTween = true;
			lightBoxConfig.BannerConfig = new MetaTutorialBannerConfig();
			lightBoxConfig.BannerConfig.ImageName = string.Empty;
			lightBoxConfig.BannerConfig.Message = !string.IsNullOrEmpty(message) ? JPLocalization.GetContent(message) : string.Empty;
			lightBoxConfig.BannerConfig.Position = position;
			ShowLightBox(lightBoxConfig);
		}
#endif

		public static void ShowLightBox(MetaTutorialStepConfig config)
		{
			if (config.LightboxTarget == null)
			{
				return;
			}
			if (config.LightboxTarget.type == TutorialTargetType.MapNode)
			{
				MetaTutorialTargetConfig target = config.LightboxTarget;
				if (target.WorldID == ServiceLocator.Get<IPlayerStateService>().LastPlayedWorldID)
				{
					SnapToAreaAndShow(config);
				}
				else
				{
					Worlds.TryLoadWorldOrShowErrorPopup(target.WorldID, target.AreaID, null, error =>
					{
						JPDebug.LogWarning("API.Animation", "Couldn't find load world for spotlight " + target.WorldID);
					}, () =>
					{
						SnapToAreaAndShow(config);
					});
				}
			}
			else
			{
				DoShowLightBox(config);
			}
		}

		static void SnapToAreaAndShow(MetaTutorialStepConfig config)
		{
			MetaTutorialTargetConfig target = config.LightboxTarget;
			if (target.AreaID == 0)
			{
				Option<MapNodePrefabScript> node = MonoSingletons.Get<MapNodeMonitor>().Get(target.Branch, target.BranchIndex);
				if (node.HasValue)
				{
					target.AreaID = node.Value.AreaID;
				}
			}
			ServiceLocator.Get<IMapService>().SelectNode(target.AreaID, target.Branch, target.BranchIndex);

			if (MonoSingletons.Has<MapCameraControl>())
			{
				MonoSingletons.Get<MapCameraControl>().DisableUserMovement = true;
				MonoSingletons.Get<MapCameraControl>().SnapToArea(target.AreaID, true, () => DoShowLightBox(config));
			}
		}

		static void DoShowLightBox(MetaTutorialStepConfig config)
		{
			ServiceLocator.Get<ISceneLoadService>().Push(SceneState.Lightbox, config);
		}

		public static Sequence  FlyResourceFrom(Resource resource, Vector3 from, Transform parent = null, Action onFinished = null, float duration = 1.5f, float delay = 0.2f)
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			Option<RectTransform> resourceOption = mapService.UILocatorHelper.TryGetTransform(resource.type);
			Vector2 to;
			RectTransform locatorRectTransform;
			if (resourceOption.TryGetValue(out locatorRectTransform))
			{
				to = locatorRectTransform.TransformPoint(locatorRectTransform.rect.center);
			}
			else
			{
				JPDebug.LogWarning("API.Animation", "Couldn't find transform for resource " + resource.type);
				to = from;
			}
			return FlyResource(resource, from, to, parent, onFinished, duration, delay);
		}

		public static Sequence FlyResourceTo(Resource resource, Vector3 to, Transform parent = null, Action onFinished = null, float duration = 1.5f, float delay = 0.2f)
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			Option<RectTransform> resourceOption = mapService.UILocatorHelper.TryGetTransform(resource.type);
			if (!resourceOption.HasValue)
			{
				JPDebug.LogWarning("API.Animation", "Missing RectTrf for " + resource.type);
				return null;
			}
			RectTransform rct = resourceOption.Value;
			Vector3 sourceWorldCoords = rct.TransformPoint(rct.rect.center);
			return FlyResource(resource, sourceWorldCoords, to, parent, onFinished, duration, delay);
		}

		public static Sequence FlyResource(Resource resource, Vector3 from, Vector3 to, Transform parent, Action onFinished, float duration = 1.5f, float delay = 0.2f)
		{
			Vector3 mid = to + (from - to)/2f;
			Vector3 mid2 = new Vector3(to.x, from.y, 0f);
			Vector3 mid3 = mid + (mid2 - mid)/2f;
			Vector3[] path = new Vector3[] { mid3, to };
			int amount = Mathf.Min(resource.amount, 3);
			var flightTime = duration - delay * amount;
			var result = DOTween.Sequence();
			for (int i = 0; i < amount; ++i)
			{
				Transform token = PoolManager.Pools["MapPool"].Spawn("ResourceType" + resource.type, from, Quaternion.identity);
				token.position = from;
				float scaleFactor = resource.type == ResourceType.HardCurrency ? 1.5f : 1.2f;
				token.localScale = new Vector3(scaleFactor, scaleFactor);
				token.SetParent(parent);
				result.Insert(0, token
					.DOPath(path, flightTime, PathType.CatmullRom, PathMode.Full3D, 10)
					.SetDelay(delay * i)
					.SetEase(Ease.InOutQuad)
					.OnKill(() =>
					{
						token.SetParent(PoolManager.Pools["MapPool"].transform);
						token.localScale = new Vector3(scaleFactor, scaleFactor);
						PoolManager.Pools["MapPool"].Despawn(token);
					})
					);
				var sr = token.GetComponent<SpriteRenderer>();
				if (sr != null)
				{
					sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
					var fadeDelay = delay * i + flightTime * 2f / 3f;
					sr.DOFade(0, flightTime / 3f).SetDelay(fadeDelay);
				}
			}
			result.OnComplete(() =>
			{
				if (onFinished != null)
				{
					onFinished();
				}
			});
			return result;
		}
	}
}
