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
		/// Scene name: the components of its root object, then "Object:Component,Component" for
		/// each further object of that scene, below the root object.
		/// </summary>
		static readonly Dictionary<string, string[]> Table = new Dictionary<string, string[]>
		{
			{ StartingScene, new[] { "ServiceInitializer", "PersistentMonoBehaviours:Timer,AudioController,UIInteractionBlocker",
				"PersistentMonoBehaviours/SFX:AudioSource,MainAudioSource", "PersistentMonoBehaviours/PitchedSFX:AudioSource,MainAudioSource",
				"PersistentMonoBehaviours/Music:AudioSource,MainAudioSource", "Main Camera:Camera,CameraShakeVFX" } },
			{ "LoadingUI", new[] { "LoadingUIView" } },
			{ "InitialUI", new[] { "InitialUIView" } },
			{ "MetaGameUI", new[] { "MetaGameUIView" } },
			{ "MissionsUI", new[] { "MissionsUIView", "MissionsUI:SpawnPool" } },
			{ "PreGameUI", new[] { "PreGameUIView" } },
			{ "LevelResultUI", new[] { "LevelResultUIView" } },
			{ "InGameUI", new[] { "UIGameHud", "CheatPanel:UICheats", "MergeCounter:UIMergeCounter" } },
			{ "PauseUIAnimated", new[] { "PauseUIView" } },
			{ "OutcomeBadgeUI", new[] { "OutcomeBadgeView" } },
			{ "SplashTimeUI", new[] { "SplashTimeUIView" } },
			{ "LevelRetryUI", new[] { "LevelRetryUIView" } },
			{ "InfoPopupUI", new[] { "InfoPopupUIView" } },
			{ "SmallInfoPopupUI", new[] { "SmallInfoPopupUIView" } },
			{ "BlockerPopupUI", new[] { "BlockerPopupUIView" } },
			{ "ResCardPopupUI", new[] { "ResCardPopupUIView" } },
			{ "FactoryPopupUI", new[] { "FactoryPopupUIView" } },
			{ "BoostPopupUI", new[] { "BoostPopupUIView" } },
			{ "BuyBoostPopupUI", new[] { "BuyBoostPopupUIView" } },
			{ "LivesShopUI", new[] { "LivesShopUIView" } },
			{ "ShopUI", new[] { "ShopUIView" } },
			{ "PaymentPopupUI", new[] { "PaymentPopupUIView" } },
			{ "StarterPackUI", new[] { "StarterPackUIView" } },
			{ "LightboxUI", new[] { "LightboxUIView" } },
			{ "SettingsUI", new[] { "SettingsUIView" } },
			{ "IdentityConflictPopupUI", new[] { "IdentityConflictPopupUIView" } },
			{ "ReloadWarningPopupUI", new[] { "ReloadWarningPopupUIView" } },
			{ "WorldHubUI", new[] { "WorldHubUIView" } },
			{ GameScene, new[] { "GameSceneInitializer,GameSceneView", "Background:SpriteRenderer", "Boundary:",
				"PuzzlePieces:SpawnPool", "Displays:SpawnPool", "Particles:SpawnPool" } },
			{ "World_1", new[] { "MapUIView", "MapPool:SpawnPool", "MapNodeContainer:MapNodeContainerScript", "UIBuildingIconContainer" } },
		};

		/// <summary>
		/// Pool: its prefabs, "Name:Component,Component", each an inactive object below the pool.
		/// </summary>
		static readonly Dictionary<string, string[]> Prefabs = new Dictionary<string, string[]>
		{
			{ "PuzzlePieces", Array.ConvertAll(Enum.GetNames(typeof(DorlaRia.PuzzlePieceType)), n => n + ":PuzzlePiece,Rigidbody2D,CircleCollider2D") },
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
		/// Component, trigger: the method that the animation clip's event calls when the clip ends.
		/// </summary>
		static readonly Dictionary<string, string> AnimationEvents = new Dictionary<string, string>
		{
			{ "LoadingUIView.Show", "OnShowAnimationFinished" },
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
			EngineHost.AnimationPlayed += OnAnimationPlayed;
		}

		static void Build(string sceneName, string[] objects)
		{
			GameObject root = new GameObject(sceneName);
			AddComponents(root, objects[0]);
			for (int i = 1; i < objects.Length; i++)
			{
				string[] parts = objects[i].Split(':');
				AddComponents(Find(root, parts[0]), parts.Length > 1 ? parts[1] : parts[0]);
			}
			if (sceneName == StartingScene)
			{
				FillStartingScene(root);
			}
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
				Type type = new[] { "DorlaRia.", "UnityEngine.", "PathologicalGames." }.SelectMany(n => new[] { n + typeName + ", DorlaRia", n + typeName + ", Stubs" })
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
						pool.prefabs[parts[0]] = prefabObject.transform;
					}
				}
			}
		}

		/// <summary>
		/// The persistent objects: the main camera's tag, the music source's flag and the audio
		/// controller's clips, one blank clip for each clip name in AudioConfig.
		/// </summary>
		static void FillStartingScene(GameObject root)
		{
			root.transform.Find("Main Camera").gameObject.tag = "MainCamera";
			GameObject persistent = root.transform.Find("PersistentMonoBehaviours").gameObject;
			Component music = Named(persistent.transform.Find("Music").gameObject, "MainAudioSource");
			music?.GetType().GetField("IsMusicSource").SetValue(music, true);
			Type config = typeof(DorlaRia.AudioConfig);
			Component controller = Named(persistent, "AudioController");
			if (config == null || controller == null)
			{
				return;
			}
			Type wrapper = typeof(DorlaRia.AudioClipWrapper);
			System.Collections.IDictionary clips = (System.Collections.IDictionary)Activator.CreateInstance(
				typeof(Dictionary<,>).MakeGenericType(typeof(string), wrapper));
			foreach (FieldInfo field in config.GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				if (field.FieldType == typeof(string) && (field.Name.StartsWith("MUSIC_") || field.Name.StartsWith("SFX_")))
				{
					object clip = Activator.CreateInstance(wrapper);
					AudioClip audioClip = new AudioClip();
					audioClip.name = (string)field.GetValue(null);
					wrapper.GetField("Clip").SetValue(clip, audioClip);
					wrapper.GetField("MetaGame").SetValue(clip, true);
					wrapper.GetField("InGame").SetValue(clip, true);
					clips[audioClip.name] = clip;
				}
			}
			controller.GetType().GetField("AudioClipsByName").SetValue(controller, clips);
		}

		static Component Named(GameObject go, string typeName)
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				if (behaviour.GetType().Name == typeName)
				{
					return behaviour;
				}
			}
			return null;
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
