/*
 * Sets up the gameplay scene in Awake. If services have not started, which happens when the scene
 * is run on its own, it initialises the lifecycle, adds a timer and audio objects if none exist,
 * and can prepare the level named by LevelPath. It then registers the gameplay singletons and,
 * when a coroutine runner is available, preloads the jelly sprite collections a few at a time.
 * OnDestroy removes only the temporary objects this component created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DorlaRia
{

	public class GameSceneInitializer : MonoBehaviour 
	{
		public static int LevelNumber;
		public static MapNodeConfig StaticSelectedMapNode;

		/// <summary>
		/// The level to auto load if the scene runs solo
		/// </summary>
		public string LevelPath = string.Empty;

		/// <summary>
		/// These fields are set only when PrepareScenePlayedAlone creates the object, so OnDestroy
		/// never destroys audio or timer objects that already existed.
		/// </summary>
		private MainAudioSource _tmpSFXsource; 
		private MainAudioSource _tmpPitchedSFXsource; 
		private MainAudioSource _tmpMusicSource; 
		private AudioController _tmpAudioController;
		private Timer _tmpTimer;
			

		
		void Awake()
		{
			if (!ServiceLocator.HasStartedServices)
			{
				PrepareScenePlayedAlone();
			}
			CreateGameplaySingletons();
		}

		private void OnDestroy()
		{
			if (_tmpSFXsource != null)
				Destroy(_tmpSFXsource.gameObject);

			if (_tmpPitchedSFXsource != null)
				Destroy(_tmpPitchedSFXsource.gameObject);

			if (_tmpMusicSource != null)
				Destroy(_tmpMusicSource.gameObject);

			if (_tmpAudioController != null)
				Destroy(_tmpAudioController.gameObject);

			// The timer was added as a component on this GameObject, so only that component is
			// destroyed, not the object it sits on.
			if (_tmpTimer != null)
				Destroy(_tmpTimer);
		}

		private void PrepareScenePlayedAlone()
		{
			if (gameObject.GetComponent<Timer>() == null)
			{
				_tmpTimer = gameObject.AddComponent<Timer>();
			}

			API.LifeCycle.Initialize(true);

			// Audio objects are created only when no audio source is registered yet; the pitched
			// source is a second instance of the SFX prefab.
			if ( ServiceLocator.Get<IAudioService>().RegisteredAudioSourceCount < 1)
			{
				_tmpAudioController = Instantiate(Resources.Load<AudioController>(ResourceLocator.PREFAB_AUDIO_CONTROLLER)); 
				_tmpSFXsource = Instantiate(Resources.Load<MainAudioSource>(ResourceLocator.PREFAB_AUDIO_SOURCE_SFX)); 
				_tmpPitchedSFXsource = Instantiate(Resources.Load<MainAudioSource>(ResourceLocator.PREFAB_AUDIO_SOURCE_SFX)); 
				_tmpMusicSource = Instantiate(Resources.Load<MainAudioSource>(ResourceLocator.PREFAB_AUDIO_SOURCE_MUSIC)); 
			}

			// An empty LevelPath means no level is prepared automatically.
			if (!string.IsNullOrEmpty(LevelPath))
			{
				API.GamePlay.PrepareLevel(LevelPath);
			}			
		}
		
		/// <summary>
		/// Create the singletons needed for gameplay (if not already there)
		/// This needs to happen here, during Awake() of the gameScene instead of on app launch, 
		/// so the editor scenes containing these components won't trigger further actions of the singletons.
		/// </summary>
		private void CreateGameplaySingletons()
		{
			// With &= every Add still runs after a failure, and a single false result makes the
			// method throw once the list is done. SpriteCollectionDatabase is the only one added
			// just when missing.
			bool success = true;

			success &= MonoSingletons.Add<TouchController>();
			success &= MonoSingletons.Add<PieceMonitor>();

			success &= MonoSingletons.Add<TutorialUIElementMonitor>();
			success &= MonoSingletons.Add<LivesAndCoinsHudStack>();

			if (!MonoSingletons.Has<SpriteCollectionDatabase>())
			{
				success &= MonoSingletons.Add<SpriteCollectionDatabase>();
			}

			success &= MonoSingletons.Add<SimpleRandomSpawner>();
			success &= MonoSingletons.Add<JellyAudioManager>();
			success &= MonoSingletons.Add<FPSCounter>();
			success &= MonoSingletons.Add<AndroidBackButtonController>();

			if (success)
			{
				// When every singleton was added, the back-button controller starts disabled.
				MonoSingletons.Get<AndroidBackButtonController>().enabled = false;
			}

			if (!success)
			{
				throw new GamePlayException("GameSceneInitializer: Couldn't create GameplaySingletons.");
			}
			
			// start filling the collection database, we might as well
			if(MonoSingletons.Has<SimpleCoroutineRunner>())
			{
				MonoSingletons.Get<SimpleCoroutineRunner>().StartCoroutine(PreloadSpriteCollections());
			}
		}

		/// <summary>
		/// Five colors times three sizes gives 15 iterations. Each one preloads a jelly collection
		/// and a face collection, 30 in all, and yields one frame after each pair.
		/// </summary>
		private IEnumerator PreloadSpriteCollections()
		{
			JPDebug.Assert(MonoSingletons.Has<SpriteCollectionDatabase>(), "GameSceneInitializer: No sprite collection database found!");

			// Typical collections we would want to preload
			JPDebug.LogInfo("GameSceneInit: Preloading sprite collections for jellies.");
			PuzzlePieceColor[] colors = new PuzzlePieceColor[] {PuzzlePieceColor.First, PuzzlePieceColor.Second, PuzzlePieceColor.Third, PuzzlePieceColor.Fourth, PuzzlePieceColor.Fifth};
			CollectionSizeType[] sizes = new CollectionSizeType[] {CollectionSizeType.Normal, CollectionSizeType.Medium, CollectionSizeType.Fat};

			SpriteCollectionDatabase scdb = MonoSingletons.Get<SpriteCollectionDatabase>();
			foreach(PuzzlePieceColor color in colors)
			{
				foreach(CollectionSizeType size in sizes)
				{
					// color
					string collectionID = ResourceLocator.GetSpriteCollectionNameFor(color, DisplayType.Jelly, size);
					scdb.PreloadCollection(collectionID, size);

					// face
					string faceID = ResourceLocator.GetSpriteCollectionNameFor(color, DisplayType.Face, size);
					scdb.PreloadCollection(faceID, size);

					// give renderer a chance to cache those collections
					yield return null;
				}				
			}
		}
	}
}
