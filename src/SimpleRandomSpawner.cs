/*
 * Spawns puzzle pieces for a level at random positions above the board. SetupLevel prepares the
 * background, boundary and fixed obstacles and subscribes to level-play events. StartDrops begins
 * spawning; in drip mode it also runs a timer that asks the spawner service for pieces at a fixed
 * interval. Each finished move and each cascade step asks the spawner service for a wave of piece
 * configs, and SpawnWave hands them to the builder service. Nothing is spawned from a wave unless
 * StartDrops has run and StopDrops has not run since.
 */
namespace DorlaRia
{
	using System;
	using System.Collections;
	using DorlaRia.API;
	using UnityEngine;

	public class SimpleRandomSpawner : MonoBehaviour
	{
		public static float RANDOM_SPAWN_POS_X_LIMIT = 2.5f;
		public static float RANDOM_SPAWN_POS_Y_MIN = 7f;
		public static float RANDOM_SPAWN_POS_Y_MAX = 9f;

		private             float _secondsPerDrip;
		private             bool _isDrip;

		private IPuzzlePieceBuilderService _builderService;
		public bool Started { get; private set; }
		private int _movesFinished;
		private int _lastDefinedDropOnStep;
		private int _lastChurnPreventionDropOnStep;
		private IConfigService _configService;
		private ISpawnerService _spawnerService;
		private Coroutine _tickRoutine;
		private GameObject _boundary;
		private SpriteRenderer _background;
		public event Action OnObstaclesSpawned = () => { };

		private void Awake()
		{
			_builderService = ServiceLocator.Get<IPuzzlePieceBuilderService>();
			_configService = ServiceLocator.Get<IConfigService>();
			_spawnerService = ServiceLocator.Get<ISpawnerService>();
			// Resets the static piece counter whenever a spawner wakes.
			PuzzlePiece.TotalPieceCount = 0;
		}

		private void OnDisable()
		{
			RemoveListeners();
		}

		private void OnDestroy()
		{
			RemoveListeners();
			// Replacing the event with an empty delegate drops every outside subscriber, so
			// nothing is called after destruction.
			OnObstaclesSpawned = () => { };
			StopDrops();
			StopAllCoroutines();
		}

		public void SetupLevel()
		{
			UIUpdates.SetAlpha(0f);

			SetBackground();
			SetBoundary();
			SetObstacles();
			// Removing before adding keeps a repeated SetupLevel from subscribing the handlers
			// twice.
			RemoveListeners();
			AddListeners();
			// Resetting to -1 lets the step-0 checks in TryDefinedDrop and TryChurnPreventionDrop
			// pass again for the new level.
			_lastDefinedDropOnStep = -1;
			_lastChurnPreventionDropOnStep = -1;
			_movesFinished = -1;

			const bool shouldFadeIn = true;
			UIUpdates.TweenAlpha(shouldFadeIn, () => { UIUpdates.SetAlpha(1f); });
		}

		public void AddListeners()
		{
			var levelPlayService = ServiceLocator.Get<ILevelPlayService>();
			levelPlayService.OnPlayerMoveFinished += HandleOnPlayerMoveFinished;
			levelPlayService.OnCascadeDrop        += HandleOnCascadeDrop;
		}

		public void RemoveListeners()
		{
			if (ServiceLocator.Has<ILevelPlayService>())
			{
				var levelPlayService = ServiceLocator.Get<ILevelPlayService>();
				levelPlayService.OnPlayerMoveFinished -= HandleOnPlayerMoveFinished;
				levelPlayService.OnCascadeDrop        -= HandleOnCascadeDrop;
			}
		}

		/// <summary>
		/// Kills any ongoing routine for spawning and resets the random spawner to its initial state
		/// so that it can be started again.
		/// </summary>
		public void StopDrops()
		{
			if (_tickRoutine != null) StopCoroutine(_tickRoutine);
			Started = false;
		}

		/// <summary>
		/// Starts timers and coroutines to spawn drops based on the FillMethodType,
		/// and sets up the initial drop.
		/// </summary>
		public void StartDrops(bool forceDrop = false)
		{
			// Repeated calls do nothing until StopDrops clears Started, so the drip timer is never
			// started twice.
			if (!Started)
			{
				Started = true;
				_isDrip = _spawnerService.CurrentFillMethod == FillMethodType.Drip;
				if (_isDrip)
				{
					_secondsPerDrip = _spawnerService.DripFillRate;
					// StartCoroutine runs TimerTick up to its first yield at once, so the first
					// drip fires before DoInitialDropIfNeeded. It reads the _movesFinished value
					// held at that moment, which is -1 right after SetupLevel.
					_tickRoutine    = StartCoroutine(TimerTick());
				}

				DoInitialDropIfNeeded(forceDrop);
			}
		}

		private void DoInitialDropIfNeeded(bool forceDrop)
		{
			var stats = ServiceLocator.Get<ILevelPlayService>().GetCurrentLevelStats();
			// At the start of a level, or when forced, the move-finished handler runs with the
			// current stats so the step-0 drops spawn without waiting for a move.
			if (forceDrop || stats.MovesFinished == 0)
				HandleOnPlayerMoveFinished(stats);
		}

		private void HandleOnCascadeDrop(int levelStep, int cascadeStep)
		{
			var cascadeWave = _spawnerService.SpawnCascadeDrop(levelStep, cascadeStep);
			SpawnWave(cascadeWave);
		}

		private void HandleOnPlayerMoveFinished(LevelPlayStats stats)
		{
			_movesFinished = stats.MovesFinished;
			TryDefinedDrop(_movesFinished);
			// In drip mode only defined drops follow moves; restocks, conditional drops and
			// churn-prevention drops are move-driven only in the other fill modes.
			if (!_isDrip)
			{
				TryRestock(_movesFinished);
				TryConditionalDrop();
				TryChurnPreventionDrop(_movesFinished);
			}
		}

		private void TryChurnPreventionDrop(int step)
		{
			// Each step is handled at most once. For example, after the initial drop at step 0, a
			// later MovesFinished of 0 is ignored.
			if (_lastChurnPreventionDropOnStep >= step)
				return;
			_lastChurnPreventionDropOnStep = step;

			var lossChurnPreventionWave = _spawnerService.TryGetChurnPreventionDrop(step);
			SpawnWave(lossChurnPreventionWave);
		}

		private void TryConditionalDrop()
		{
			var conditionalWave = _spawnerService.TryGetConditionalDrop();
			SpawnWave(conditionalWave);
		}

		private void TryDefinedDrop(int step)
		{
			if (_lastDefinedDropOnStep >= step)
				return;
			_lastDefinedDropOnStep = step;

			var definedDrop = _spawnerService.TryGetDefinedDropForStep(step);
			if (definedDrop == null ||
			    definedDrop.DefinedDrops == null ||
			    definedDrop.DefinedDrops.Length == 0)
				return;

			foreach (var dropPieceConfig in definedDrop.DefinedDrops)
			{
				// Jelly obstacles get a jelly modifier and a Fluidable modifier appended. The
				// rewritten array is stored back on the configs returned by the service.
				var modifierConfigList = new System.Collections.Generic.List<ModifierConfig>(dropPieceConfig.ModifierConfigs);
				if (dropPieceConfig.Type == PuzzlePieceType.JellyObstacle)
				{
					modifierConfigList.Add(new JellyModifierConfig());
					modifierConfigList.Add(new ModifierConfig(ModifierType.Fluidable));
				}
				dropPieceConfig.ModifierConfigs = modifierConfigList.ToArray();
			}

			SpawnWave(definedDrop.DefinedDrops);
		}

		private void TryRestock(int step)
		{
			var restockWave = _spawnerService.TryGetRestock(step, -1);
			SpawnWave(restockWave);
		}

		private void SpawnWave(PuzzlePieceConfig[] wave)
		{
			// Waves arriving before StartDrops or after StopDrops, including cascade waves, are
			// discarded.
			if (!Started || wave == null)
				return;

			foreach (var pieceConfig in wave)
				_builderService.SpawnPuzzlePiece(pieceConfig, RandomPositionOption());
		}

		/// <summary>
		/// Returns a random position within the configured limits.
		/// </summary>
		private static Option<Vector2> RandomPositionOption()
		{
			// x is drawn from -2.5 to 2.5 and y from 7 to 9, read from the public statics at each
			// call.
			return new Option<Vector2>(new Vector2(UnityEngine.Random.Range(-RANDOM_SPAWN_POS_X_LIMIT, RANDOM_SPAWN_POS_X_LIMIT),
			                                       UnityEngine.Random.Range(RANDOM_SPAWN_POS_Y_MIN, RANDOM_SPAWN_POS_Y_MAX)));
		}

		private void TryDrip()
		{
			var dripWave = _spawnerService.TryGetDrip(_movesFinished);
			SpawnWave(dripWave);
		}

		private IEnumerator TimerTick()
		{
			while (true)
			{
				TryDrip();

				// The drip happens before the wait, so the timer spawns immediately and then every
				// _secondsPerDrip seconds until stopped.
				yield return new WaitForSeconds(_secondsPerDrip);
			}
		}

		private void SetBackground()
		{
			// The Background object is searched for only while no renderer is cached. If it is
			// missing, nothing is changed.
			if (_background == null)
			{
				var backgroundGo = GameObject.Find("Background");
				if (backgroundGo != null)
				{
					_background = backgroundGo.GetComponent<SpriteRenderer>();
				}
			}

			if (_background != null)
			{
				var levelConfig = _configService.SelectedLevelConfig;
				var background  = levelConfig.LevelBackground;
				var sprite      = Resources.Load<Sprite>(ResourceLocator.LEVEL_BACKGROUNDS_PATH + background);
				if (sprite != null)
				{
					_background.sprite = sprite;
				}
				else
				{
					// When the sprite cannot be loaded, the log is written and the previous sprite
					// stays.
					Debug.Log("Can't find background " + background);
				}
			}
		}

		private void SetBoundary()
		{
			var levelConfig = _configService.SelectedLevelConfig;
			var boundary    = levelConfig.LevelBoundary;

			if (_boundary != null)
			{
				// The instance is named after its config value, so the same boundary is kept
				// rather than rebuilt.
				if (_boundary.name == boundary)
				{
					JPDebug.LogInfo("Boundary " + boundary + " already setup");
					return;
				}

				Destroy(_boundary.gameObject);
			}

			// The new boundary is parented under the scene object named Boundary with unit scale
			// and zero local position.
			var parentGo = GameObject.Find("Boundary");

			var boundaryPrefab = Resources.Load<GameObject>(ResourceLocator.LEVEL_BOUNDARIES_PATH + boundary);

			if (boundaryPrefab != null)
			{
				var boundaryGo = Instantiate(boundaryPrefab);
				boundaryGo.name                   = boundary;
				boundaryGo.transform.parent       = parentGo.transform;
				boundaryGo.transform.localScale   = Vector3.one;
				boundaryGo.transform.localPosition = Vector3.zero;
				_boundary                         = boundaryGo;
			}
			else
			{
				Debug.Log("Can't find boundary " + _configService.SelectedLevelConfig.LevelBoundary);
			}
		}

		private void SetObstacles()
		{
			var obstacles = _configService.SelectedLevelConfig.LevelObstacles;
			if (obstacles != null && obstacles.Length > 0)
			{
				// Obstacles are spawned from last to first, each with the jelly modifiers added as
				// in TryDefinedDrop and no spawn position given.
				for (var i = obstacles.Length - 1; i >= 0; i--)
				{
					var pieceConfig = new PuzzlePieceConfig(obstacles[i]);

					var modifierConfigList = new System.Collections.Generic.List<ModifierConfig>(pieceConfig.ModifierConfigs);
					if (pieceConfig.Type == PuzzlePieceType.JellyObstacle)
					{
						modifierConfigList.Add(new JellyModifierConfig());
						modifierConfigList.Add(new ModifierConfig(ModifierType.Fluidable));
					}
					pieceConfig.ModifierConfigs = modifierConfigList.ToArray();

					_builderService.SpawnPuzzlePiece(pieceConfig);
				}
			}

			// if there's a listener...
			OnObstaclesSpawned?.Invoke();
		}
	}
}
