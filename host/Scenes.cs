using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorlaRiaHost
{
	/// <summary>
	/// What the game's Unity scenes would hold, in one short table: for each scene name, the root
	/// object named like the scene and the view component it carries, plus the few objects that the
	/// code finds by name, and the animation events that the code waits for. Nothing else of a
	/// scene is written; the engine stand-in fills serialized fields with blank placeholders.
	/// </summary>
	public static class Scenes
	{
		public const string StartingScene = "StartingScene";
		public const string GameScene = "GameScene";

		/// <summary>
		/// A world's map scene: each world's map is built alike.
		/// </summary>
		static readonly string[] WorldMap = new[] { "MapUIView", "CityView/Area_1:AreaView", "CityView/Area_1/LevelBtnLocked:Image",
			"CityView/Area_1/LevelBtnUnlocked:Image", "CityView/Area_1/LevelBtnMastered:Image",
			"CityView/Area_1/FactoryBtn:Animator,TesterSpriteSwitch,AnimatedBeehiveNodePrefabScript", "CityView/Area_1/FactoryBtn/spriteRenderer:SetUV2ForSprite",
			"CityView/Area_1/ResCardBtn:Animator,TesterSpriteSwitch,AnimatedResourceCardNodePrefabScript", "CityView/Area_1/ResCardBtn/spriteRenderer:SetUV2ForSprite",
			"CityView/Area_1/ResCardBtn/spriteRendererCard:SetUV2ForSprite", "CityView/Area_1/BoostBtn:Animator,TesterSpriteSwitch,AnimatedBoostNodePrefabScript",
			"CityView/Area_1/BoostBtn/spriteRenderer:SetUV2ForSprite", "CityView/Area_1/Monument_1:Animator,AnimatedMonumentNodePrefabScript",
			"CityView/Area_1/Monument_2:Animator,AnimatedMonumentNodePrefabScript", "MapNodeContainer:MapNodeContainerScript", "UIBuildingIconContainer" };

		/// <summary>
		/// Scene name: the components of its root object, then "Object:Component,Component" for
		/// each further object of that scene, below the root object.
		/// </summary>
		static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			{ StartingScene, new[] { "ServiceInitializer", "PersistentMonoBehaviours:Timer,AudioController",
				"PersistentMonoBehaviours/SFX:AudioSource,MainAudioSource", "PersistentMonoBehaviours/PitchedSFX:AudioSource,MainAudioSource",
				"PersistentMonoBehaviours/Music:AudioSource,MainAudioSource", "Main Camera:Camera,CameraShakeVFX", "EventSystem:UnityEngine.EventSystems.EventSystem",
				// the map's resource tokens also fly in a level (quit heart, splash-time rewards), so their pool outlives World_1
				"PersistentMonoBehaviours/MapPool:SpawnPool" } },
			{ "LoadingUI", new[] { "LoadingUIView" } },
			{ "InitialUI", new[] { "InitialUIView" } },
			{ "MetaGameUI", new[] { "MetaGameUIView", "InteractionBlocker:UIInteractionBlocker" } },
			{ "MissionsUI", new[] { "SpawnPool,MissionsUIView", "_listElementTemplate:MissionsUIListElement" } },
			{ "PreGameUI", new[] { "PreGameUIView" } },
			{ "LevelResultUI", new[] { "LevelResultUIView" } },
			{ "InGameUI", new[] { "UIGameHud", "Cheats:UICheats", "MergeCounter:UIMergeCounter", "InteractionBlocker:UIInteractionBlocker" } },
			{ "PauseUIAnimated", new[] { "PauseUIView", "CheatActivator:PauseUICheatActivator" } },
			{ "OutcomeBadgeUI", new[] { "OutcomeBadgeView" } },
			{ "SplashTimeUI", new[] { "SplashTimeUIView" } },
			{ "LevelRetryUI", new[] { "LevelRetryUIView" } },
			{ "InfoPopupUI", new[] { "InfoPopupUIView" } },
			{ "SmallInfoPopupUI", new[] { "SmallInfoPopupUIView", "_infoPopupRoot/_firstButtonLoca:TextMeshProUGUI", "_infoPopupRoot/_secondButtonLoca:TextMeshProUGUI" } },
			{ "BlockerPopupUI", new[] { "BlockerPopupUIView" } },
			{ "ResCardPopupUI", new[] { "ResCardPopupUIView" } },
			{ "FactoryPopupUI", new[] { "FactoryPopupUIView" } },
			{ "BoostPopupUI", new[] { "BoostPopupUIView" } },
			{ "BuyBoostPopupUI", new[] { "BuyBoostPopupUIView" } },
			{ "LivesShopUI", new[] { "LivesShopUIView" } },
			{ "ShopUI", new[] { "ShopUIView", "ProductListPanel/CoinCell1:UIShopTableCell", "ProductListPanel/CoinCell2:UIShopTableCell",
				"ProductListPanel/CoinCell3:UIShopTableCell", "ProductListPanel/BundleCell:UIShopBundleTableCell" } },
			{ "PaymentPopupUI", new[] { "PaymentPopupUIView" } },
			{ "StarterPackUI", new[] { "StarterPackUIView" } },
			{ "LightboxUI", new[] { "LightboxUIView", "LightboxRoot/MessageBox:Button" } },
			{ "SettingsUI", new[] { "SettingsUIView", "FacebookButton:UIFacebookButton" } },
			{ "IdentityConflictPopupUI", new[] { "IdentityConflictPopupUIView" } },
			{ "ReloadWarningPopupUI", new[] { "ReloadWarningPopupUIView" } },
			{ "WorldHubUI", new[] { "WorldHubUIView" } },
			{ GameScene, new[] { "GameSceneInitializer,GameSceneView", "Background:SpriteRenderer", "Boundary:",
				"PuzzlePieces:SpawnPool", "Displays:SpawnPool", "Particles:SpawnPool" } },
			{ "World_1", WorldMap },
			{ "World_2", WorldMap },
		};

		/// <summary>
		/// Resources path of a prefab that the code loads without naming a component: its components,
		/// then "Object:Component,Component" for each object below it.
		/// </summary>
		static readonly Dictionary<string, string[]> ResourcePrefabs = new Dictionary<string, string[]>
		{
			{ "Prefabs/Map/MapNodeLevel", new[] { "MapNodePrefabScript,Image,Button", "GameObjectContainer:", "Label:TextMeshProUGUI" } },
			{ "Prefabs/Map/prefab_map_node", new[] { "MapNodePrefabScript,Image,Button", "GameObjectContainer:", "Label:TextMeshProUGUI" } },
		};

		/// <summary>
		/// Pool: its prefabs, "Name:Component,Component[:Layer]", each an inactive object below the pool.
		/// </summary>
		static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
		{
			{ "PuzzlePieces", Array.ConvertAll(Enum.GetNames(typeof(DorlaRia.PuzzlePieceType)), n => n + ":PuzzlePiece,Rigidbody2D,CircleCollider2D" + (n == "BlockerHard" ? ",PolygonCollider2D" : "") + (n.StartsWith("Jelly") ? ":Jelly" : "")) },
			{ "Displays", new[] { "JellyDisplay:JellyDisplay", "FaceDisplay:AnimatedDisplay", "BadFaceDisplay:AnimatedDisplay",
				"GrowBoostDisplay:AnimatedDisplay", "MeteorBoostDisplay:AnimatedDisplay", "SwapBoostDisplay:AnimatedDisplay",
				"BadJellyDisplay:AnimatedDisplay", "BadJellyClonerHitDisplay:AnimatedDisplay", "BadJellyMoverHitDisplay:AnimatedDisplay",
				"ChainDisplay:AnimatedDisplay", "WaterDisplay:AnimatedDisplay" } },
			{ "Particles", new[] { "prefab_vfx_hold_highlight:SpriteRenderer", "prefab_vfx_merge_radius:SpriteRenderer",
				"prefab_vfx_splash_time_spirit:SpriteRenderer", "prefab_vfx_jelly_state_terminal:TerminalJellyStateVFX",
				"prefab_vfx_jelly_pop:JellyPopVFX", "prefab_vfx_jelly_pop_small:JellyPopVFX", "prefab_vfx_jelly_pop_terminal:JellyPopVFX",
				"prefab_vfx_jelly_pop_terminal_particles:JellyPopVFX", "prefab_vfx_blocker_default_damage:BlockerDamageVFX",
				"prefab_vfx_blocker_pop:BlockerDamageVFX", "prefab_vfx_boost_target_meteor:BoostTargetCountdownVFX",
				"prefab_vfx_boost_target_grow:BoostTargetCountdownVFX", "prefab_vfx_boost_target_swap:BoostTargetCountdownVFX" } },
			{ "MapPool", Array.ConvertAll(Enum.GetNames(typeof(DorlaRia.ResourceType)), n => "ResourceType" + n + ":SpriteRenderer") },
		};

		/// <summary>
		/// Component, trigger (or "IntParameter=value" of the state it leads to): the method that the
		/// animation clip's event calls when the clip ends.
		/// </summary>
		static readonly Dictionary<string, string> AnimationEvents = new Dictionary<string, string>
		{
			{ "LoadingUIView.Show", "OnShowAnimationFinished" },
			{ "JellyDisplay.jelly_body_collect_matched3", "OnSpriteAnimFinished" },
			{ "AnimatedMonumentNodePrefabScript.TargetAnimationState=4", "BuildMonumentComplete" },
		};

		/// <summary>
		/// Seconds that a clip with an event plays before the event is called.
		/// </summary>
		const float ClipLength = 0.5f;

		public static void Register()
		{
			foreach (KeyValuePair<string, string[]> scene in Table)
			{
				string[] objects = scene.Value;
				string name = scene.Key;
				EngineHost.RegisterScene(name, s => Build(name, objects));
			}
			foreach (KeyValuePair<string, string[]> prefab in ResourcePrefabs)
			{
				Fill((GameObject)Resources.Load(prefab.Key, typeof(GameObject)), prefab.Value);
			}
			// the audio prefabs that GameScene alone loads hold what StartingScene's sources hold
			FillClips(Resources.Load<DorlaRia.AudioController>(DorlaRia.ResourceLocator.PREFAB_AUDIO_CONTROLLER));
			Resources.Load<DorlaRia.MainAudioSource>(DorlaRia.ResourceLocator.PREFAB_AUDIO_SOURCE_MUSIC).IsMusicSource = true;
			EngineHost.AnimationPlayed -= OnAnimationPlayed;
			EngineHost.AnimationPlayed += OnAnimationPlayed;
		}

		static void Build(string sceneName, string[] objects)
		{
			GameObject root = new GameObject(sceneName);
			Fill(root, objects);
			if (sceneName == StartingScene)
			{
				FillStartingScene(root);
			}
			FillResourceViews(root);
			FillCityView(root);
			FillPreGame(root);
			FillGameHud(root);
			FillPause(root);
			FillCheats(root);
			FillShop(root);
			FillWorldHub(root);
			// a scene's canvases carry their scalers, as the editor makes them
			foreach (Canvas canvas in root.GetComponentsInChildren<Canvas>(true))
			{
				if (canvas.GetComponent<UnityEngine.UI.CanvasScaler>() == null)
				{
					canvas.gameObject.AddComponent<UnityEngine.UI.CanvasScaler>();
				}
			}
			if (sceneName == GameScene)
			{
				// the level a designer's GameScene holds for a run of that scene alone, and its own
				// camera where StartingScene's is not there
				root.GetComponent<DorlaRia.GameSceneInitializer>().LevelPath = "Levels/Definitions/Level_W1_001_T1";
				if (Camera.main == null)
				{
					Find(root, "Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
				}
			}
		}

		static void Fill(GameObject root, string[] objects)
		{
			AddComponents(root, objects[0]);
			for (int i = 1; i < objects.Length; i++)
			{
				string[] parts = objects[i].Split(':');
				AddComponents(Find(root, parts[0]), parts.Length > 1 ? parts[1] : parts[0]);
			}
		}

		/// <summary>
		/// The world map: its area views in area order, each with its monument graphics, the card's and
		/// the hive's art per state, and the map camera's clamp plane: the strip of the six area slots
		/// that the camera snaps to, half a screen wider on each side and a screen high, so the camera
		/// scrolls along it.
		/// </summary>
		static void FillCityView(GameObject root)
		{
			DorlaRia.CityView city = root.GetComponentInChildren<DorlaRia.CityView>();
			if (city == null)
			{
				return;
			}
			city._areaViews.AddRange(city.GetComponentsInChildren<DorlaRia.AreaView>());
			foreach (DorlaRia.AreaView area in city._areaViews)
			{
				area.MonumentAnimation = Array.ConvertAll(area.GetComponentsInChildren<DorlaRia.AnimatedMonumentNodePrefabScript>(), m => m.gameObject);
			}
			foreach (DorlaRia.AnimatedResourceCardNodePrefabScript card in city.GetComponentsInChildren<DorlaRia.AnimatedResourceCardNodePrefabScript>(true))
			{
				// the card's two bases: plain, and with the hourglass of its renew wait
				card.SpriteStates = new[] { card.SpriteStates[0], Sprite.Create(null, new Rect(0f, 0f, 4f, 4f), Vector2.zero) };
			}
			foreach (DorlaRia.AnimatedBeehiveNodePrefabScript hive in city.GetComponentsInChildren<DorlaRia.AnimatedBeehiveNodePrefabScript>(true))
			{
				// the hive's art for each of its three tiers: its built hive per jelly bee and its production bar's frame
				Func<Sprite[]> tiers = () => Array.ConvertAll(new[] { 0, 1, 2 }, i => Sprite.Create(null, new Rect(0f, 0f, 4f, 4f), Vector2.zero));
				hive.FactoryBuiltSCA = tiers();
				hive.FactoryBuiltSCB = tiers();
				hive.FactoryBuiltSCC = tiers();
				hive.ProgressBarStages = tiers();
			}
			DorlaRia.MapCameraControl control = city.CameraControl;
			BoxCollider2D plane = Find(root, "clampPlane").AddComponent<BoxCollider2D>();
			plane.size = new Vector2(control.SnapWidth * 6f, control.MapCamera.ReferenceScreenExtends.y);
			plane.offset = new Vector2(control.SnapWidth * 2.5f, 0f);
			control.MapCamera.clampPlane = plane;
		}

		/// <summary>
		/// The level's HUD: its three objective rows (UI objects, whose rect transforms pieces fly
		/// to), the objective banner's animator and its three rows, one toggle per boost in the
		/// boost HUD's toggle group, and the merge counter's silhouette per jelly colour.
		/// </summary>
		static void FillGameHud(GameObject root)
		{
			DorlaRia.UIGameHud hud = root.GetComponent<DorlaRia.UIGameHud>();
			if (hud == null)
			{
				return;
			}
			for (int row = 1; row <= 3; row++)
			{
				GameObject rowObject = Find(root, "Objective" + row);
				rowObject.AddComponent<RectTransform>();
				hud.UIObjectives.Add(rowObject.AddComponent<DorlaRia.UIObjectiveDisplay>());
				hud.ObjectiveBanner.UIObjectives.ObjectivesDisplay.Add(Find(hud.ObjectiveBanner.UIObjectives.gameObject, "Objective" + row).AddComponent<DorlaRia.PregameObjectiveDisplay>());
			}
			hud.ObjectiveBanner.gameObject.AddComponent<Animator>();
			DorlaRia.UIMergeCounter mergeCounter = root.GetComponentInChildren<DorlaRia.UIMergeCounter>();
			mergeCounter.JellySilhouettes = Array.ConvertAll(Enum.GetNames(typeof(DorlaRia.PuzzlePieceColor)).Skip(1).ToArray(),
				color => Find(mergeCounter.gameObject, "Silhouette" + color).AddComponent<UnityEngine.UI.Image>());
			foreach (DorlaRia.BoostType type in new[] { DorlaRia.BoostType.Grow, DorlaRia.BoostType.Meteor, DorlaRia.BoostType.Swap })
			{
				GameObject go = Find(hud.BoostHUD.gameObject, type + "Boost");
				go.AddComponent<Animator>();
				go.AddComponent<UnityEngine.UI.Toggle>().group = hud.BoostHUD.GetComponent<UnityEngine.UI.ToggleGroup>();
				DorlaRia.UIBoostHUDBoostView view = go.AddComponent<DorlaRia.UIBoostHUDBoostView>();
				view.BoostType = type;
				view.Toggle.onValueChanged.AddListener(on => hud.BoostHUD.SelectBoost(go));
				hud.BoostHUD.BoostViews.Add(view);
			}
		}

		/// <summary>
		/// The pause screen's hidden cheat activator: a button for each direction, passing it on.
		/// </summary>
		static void FillPause(GameObject root)
		{
			DorlaRia.PauseUICheatActivator activator = root.GetComponentInChildren<DorlaRia.PauseUICheatActivator>(true);
			if (activator == null)
			{
				return;
			}
			foreach (string direction in new[] { "up", "down", "left", "right" })
			{
				Find(activator.gameObject, direction).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => activator.Tap(direction));
			}
		}

		/// <summary>
		/// The level's cheat panel: its win slider and churn-drop dropdown, with the modes as its
		/// options, call the panel when they change; the time-scale slider and the debug panels (level
		/// restart and stages, currency readout, configs with their bundles toggle and A/B test rows,
		/// screen shooter) sit in the panel.
		/// </summary>
		static void FillCheats(GameObject root)
		{
			DorlaRia.UICheats cheats = root.GetComponentInChildren<DorlaRia.UICheats>(true);
			if (cheats == null)
			{
				return;
			}
			cheats.WinSlider.onValueChanged.AddListener(value => cheats.OnSliderValueChanged());
			cheats.ChurnPrevDropdown.AddOptions(Enum.GetNames(typeof(DorlaRia.ChurnPreventionMode)).ToList());
			cheats.ChurnPrevDropdown.onValueChanged.AddListener(cheats.OnDropdownChanged);
			DorlaRia.UICheatTimeScale timeScale = Find(cheats.CheatPanel, "TimeScale").AddComponent<DorlaRia.UICheatTimeScale>();
			timeScale.MySlider.onValueChanged.AddListener(value => timeScale.OnSliderValueChanged());
			Find(cheats.CheatPanel, "DebugInfo").AddComponent<DorlaRia.UIDebugInfo>();
			Find(cheats.CheatPanel, "CurrencyDebugPanel").AddComponent<DorlaRia.UICurrencyDebugPanel>();
			Find(cheats.CheatPanel, "ScreenShooter").AddComponent<DorlaRia.ScreenShooter>();
			DorlaRia.UIConfigDebugPanel config = Find(cheats.CheatPanel, "ConfigDebugPanel").AddComponent<DorlaRia.UIConfigDebugPanel>();
			config.ForceBundlesToggle.onValueChanged.AddListener(on => config.OnForceBundlesToggleChange());
			// the A/B test row's prefab is an asset, in no scene
			config.ABTestDropdownPrefab = Resources.Load<DorlaRia.UIABTestDropdown>("ABTestDropdownPrefab").gameObject;
		}

		/// <summary>
		/// The coin shop's cells, in the order of its offers.
		/// </summary>
		static void FillShop(GameObject root)
		{
			DorlaRia.ShopUIView shop = root.GetComponent<DorlaRia.ShopUIView>();
			if (shop == null)
			{
				return;
			}
			shop.TableCells.AddRange(root.GetComponentsInChildren<DorlaRia.UIShopTableCell>(true));
			shop.BundleCells.AddRange(root.GetComponentsInChildren<DorlaRia.UIShopBundleTableCell>(true));
		}

		/// <summary>
		/// The world hub's page template, kept hidden in its scene as the pages are copied from it.
		/// </summary>
		static void FillWorldHub(GameObject root)
		{
			DorlaRia.WorldHubUIView hub = root.GetComponent<DorlaRia.WorldHubUIView>();
			if (hub != null)
			{
				hub.PageTemplate.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The pre-level screen's rows, one level below what the blank placeholders reach: a button,
		/// an objective slot and a reward panel for each of the three tiers, each panel's two reward
		/// rows (a tier pays two rewards), each tier's hard-currency reward row and the four bars
		/// between the tiers.
		/// </summary>
		static void FillPreGame(GameObject root)
		{
			DorlaRia.PreGameUIView view = root.GetComponent<DorlaRia.PreGameUIView>();
			if (view == null)
			{
				return;
			}
			DorlaRia.UIStartLevelRoot start = view.StartLevelRoot;
			DorlaRia.PreGameUIRewardPanelsContainer rewards = start.RewardPanels;
			int[] tiers = { 1, 2, 3 };
			start.TierButtons.AddRange(Array.ConvertAll(tiers, i => Find(start.gameObject, "Tier" + i).AddComponent<UnityEngine.UI.Button>()));
			start.ObjectivesPanel.ObjectivesDisplay.AddRange(Array.ConvertAll(tiers, i => Find(start.ObjectivesPanel.gameObject, "Objective" + i).AddComponent<DorlaRia.PregameObjectiveDisplay>()));
			rewards.Panels = Array.ConvertAll(tiers, i => Find(rewards.gameObject, "Panel" + i).AddComponent<DorlaRia.PregameRewardsPanel>());
			foreach (DorlaRia.PregameRewardsPanel panel in rewards.Panels)
			{
				panel.RewardsDisplay.AddRange(Array.ConvertAll(new[] { 1, 2 }, i => Find(panel.gameObject, "Reward" + i).AddComponent<DorlaRia.PregameRewardDisplay>()));
			}
			rewards.HCRewardContainer.CurrencyList = Array.ConvertAll(tiers, i => Find(rewards.HCRewardContainer.gameObject, "Tier" + i).AddComponent<DorlaRia.UIResourceList>());
			rewards.FillBars = Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => Find(rewards.gameObject, "FillBar" + i).AddComponent<UnityEngine.UI.Image>());
		}

		/// <summary>
		/// Finds or makes the object at a "Parent/Child" path below the root object: the scene
		/// manager unloads a view's scene once the view has moved out, so what stays lives under it.
		/// </summary>
		static GameObject Find(GameObject root, string path)
		{
			GameObject parent = root;
			foreach (string part in path.Split('/'))
			{
				Transform found = parent.transform.Find(part);
				GameObject go = found != null ? found.gameObject : new GameObject(part);
				go.transform.SetParent(parent.transform);
				parent = go;
			}
			return parent;
		}

		static void AddComponents(GameObject go, string typeNames)
		{
			foreach (string typeName in typeNames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Type type = new[] { "DorlaRia.", "UnityEngine.", "UnityEngine.UI.", "TMPro.", "PathologicalGames.", "" }.SelectMany(n => new[] { n + typeName + ", DorlaRia", n + typeName + ", Stubs" })
					.Select(n => Type.GetType(n)).FirstOrDefault(t => t != null);
				if (type == null)
				{
					Debug.LogError("Host: the scene component " + typeName + " is not in the build.");
					continue;
				}
				Component component = go.AddComponent(type);
				if (component is PathologicalGames.SpawnPool pool)
				{
					pool.poolName = go.name;
					string[] prefabs;
					foreach (string prefab in Prefabs.TryGetValue(go.name, out prefabs) ? prefabs : new string[0])
					{
						string[] parts = prefab.Split(':');
						GameObject prefabObject = new GameObject(parts[0]);
						prefabObject.SetActive(false);
						prefabObject.transform.SetParent(go.transform);
						AddComponents(prefabObject, parts[1]);
						if (parts.Length > 2)
						{
							prefabObject.layer = LayerMask.NameToLayer(parts[2]);
						}
						pool.prefabs[parts[0]] = prefabObject.transform;
					}
				}
			}
		}

		/// <summary>
		/// The persistent objects: the main camera's tag, the music source's flag and the audio
		/// controller's clips.
		/// </summary>
		static void FillStartingScene(GameObject root)
		{
			root.transform.Find("Main Camera").gameObject.tag = "MainCamera";
			GameObject persistent = root.transform.Find("PersistentMonoBehaviours").gameObject;
			persistent.transform.Find("Music").GetComponent<DorlaRia.MainAudioSource>().IsMusicSource = true;
			FillClips(persistent.GetComponent<DorlaRia.AudioController>());
		}

		/// <summary>
		/// An audio controller's clips: one blank clip for each clip name in AudioConfig.
		/// </summary>
		static void FillClips(DorlaRia.AudioController controller)
		{
			controller.AudioClipsByName = new Dictionary<string, DorlaRia.AudioClipWrapper>();
			foreach (FieldInfo field in typeof(DorlaRia.AudioConfig).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.FieldType == typeof(string) && (field.Name.StartsWith("MUSIC_") || field.Name.StartsWith("SFX_")))
				{
					AudioClip audioClip = new AudioClip();
					audioClip.name = (string)field.GetValue(null);
					controller.AudioClipsByName[audioClip.name] = new DorlaRia.AudioClipWrapper { Clip = audioClip, MetaGame = true, InGame = true };
				}
			}
		}

		/// <summary>
		/// The HUD's resource counters: the map's three jelly-bee counters and each coins view's
		/// coin counter, each with its container and its anchor for the fly-in animations.
		/// </summary>
		static void FillResourceViews(GameObject root)
		{
			DorlaRia.MetaGameUIView map = root.GetComponent<DorlaRia.MetaGameUIView>();
			if (map != null)
			{
				map.ResourceViews = Array.ConvertAll(new[] { DorlaRia.ResourceType.SoftCurrencyA, DorlaRia.ResourceType.SoftCurrencyB,
					DorlaRia.ResourceType.SoftCurrencyC }, type => ResourceView(Find(root, "ResourceView" + type), type));
			}
			foreach (DorlaRia.UIHudCoinsView coins in root.GetComponentsInChildren<DorlaRia.UIHudCoinsView>(true))
			{
				coins.CoinContainer = ResourceView(Find(coins.gameObject, "CoinContainer"), DorlaRia.ResourceType.HardCurrency);
			}
		}

		static DorlaRia.UIMapHUDResourceView ResourceView(GameObject go, DorlaRia.ResourceType type)
		{
			go.AddComponent<RectTransform>();
			DorlaRia.UIMapHUDResourceView view = go.GetComponent<DorlaRia.UIMapHUDResourceView>() ?? go.AddComponent<DorlaRia.UIMapHUDResourceView>();
			view.ResourceType = type;
			view.ResourceContainer = view.ResourceContainer ?? Find(go, "ResourceContainer").AddComponent<DorlaRia.UIResourceContainer>();
			go.AddComponent<DorlaRia.UIRegisterResourceType>().ResourceType = type;
			return view;
		}

		static void OnAnimationPlayed(Component component, string name)
		{
			// the view's Animator is a child of the object that holds the view
			foreach (MonoBehaviour behaviour in component.GetComponentsInParent<MonoBehaviour>())
			{
				string method;
				if (AnimationEvents.TryGetValue(behaviour.GetType().Name + "." + name, out method))
				{
					behaviour.Invoke(method, ClipLength);
				}
			}
		}
	}
}
