/*
 * Builds puzzle pieces for a level: it takes each piece from the PuzzlePieces pool, applies its
 * config and modifiers, attaches displays from the Displays pool, registers it with PieceMonitor
 * and raises OnPieceSpawned. Start must run before any spawn, because it creates the prefab-name
 * map and the Stats object. The static PuzzlePiece.OnRecylce event drives teardown: displays are
 * reset and returned to their pool, and the piece is unregistered and despawned. EndLevel drops
 * spawn subscribers and starts fresh stats, and Cleanup also unhooks the static recycle listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PathologicalGames;

namespace DorlaRia
{
	public class PuzzlePieceBuilderService : AbstractService, IPuzzlePieceBuilderService
	{
		public const int UI_SORTING_OFFSET = 10;
        /// <summary>
        /// Starts as an empty delegate, so it can be invoked without a null check; ClearDelegates
        /// restores that empty state to drop all subscribers.
        /// </summary>
        private event Action<IPuzzlePiece> onPieceSpawned = delegate {};
        public event Action<IPuzzlePiece> OnPieceSpawned
        {
            add { onPieceSpawned += value; }
            remove { onPieceSpawned -= value; }
        }

        /// <summary>
        /// Maps each piece type to the string used as the prefab name in the PuzzlePieces pool; it
        /// is null before Start and after Cleanup.
        /// </summary>
        private Dictionary<PuzzlePieceType, string> _prefabNameByType;
        public PuzzlePieceBuilderStats Stats { get; private set; }

        public PuzzlePieceBuilderService()
		{
		}

		public override void Start()
        {
            Stats = new PuzzlePieceBuilderStats();
            _prefabNameByType = Substance.EnumUtils.EnumStringsAsDictionary<PuzzlePieceType>();
            // The recycle event is static, so this listener stays attached until Cleanup removes
            // it.
            AddListener();
		}

		public override void Cleanup(bool triggeredManually)
        {
            ClearDelegates();
            RemoveListener();

            _prefabNameByType = null;
            Stats = null;
		}

        private void ClearDelegates()
        {
            onPieceSpawned = delegate {};
        }

		private void AddListener()
		{
			PuzzlePiece.OnRecylce += HandlePuzzlePieceRecycle;
		}

		private void RemoveListener()
		{
			PuzzlePiece.OnRecylce -= HandlePuzzlePieceRecycle;
		}

		/// <summary>
		/// Called between levels: spawn subscribers are dropped and Stats starts over, while the
		/// recycle listener stays attached.
		/// </summary>
		public void EndLevel()
		{
			ClearDelegates();
			Reset();
		}

		private void Reset()
		{
			Stats = new PuzzlePieceBuilderStats();
		}

		public IPuzzlePiece SpawnPuzzlePiece(PuzzlePieceConfig config)
    	{
			return SpawnPuzzlePiece(config, Option<Vector2>.None);
        }

        private Transform SpawnPieceFromPool(PuzzlePieceConfig config, Vector2 position, Quaternion rotation)
        {
            // The dictionary indexer throws KeyNotFoundException when a type has no entry.
            string pieceName = _prefabNameByType[config.Type];
            return PoolManager.Pools["PuzzlePieces"].Spawn(pieceName, position, rotation);
        }

        /// <summary>
        /// A supplied position overrides the config position. Rotation is the config value in
        /// degrees about Z, and the config's Color is overwritten with the chosen color before the
        /// object is named after it.
        /// </summary>
        public IPuzzlePiece SpawnPuzzlePiece(PuzzlePieceConfig config, Option<Vector2> positionOption)
		{
			RecordSpawn(config);

            Vector2 position = positionOption.HasValue ? positionOption.Value :
                                        new Vector2(config.Position.X, config.Position.Y);

            Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, config.Rotation));

            var pieceTransform = SpawnPieceFromPool(config, position, rotation);
            pieceTransform.localScale = new Vector2(config.Scale.X, config.Scale.Y);
            config.Color = PickSafeColor(config);
            pieceTransform.gameObject.name = "JellyColor_" + config.Color;

            PuzzlePiece puzzlePiece = pieceTransform.gameObject.GetComponent<PuzzlePiece>();
			// When the spawned object lacks a PuzzlePiece component, no setup runs and null is
			// returned.
			if (puzzlePiece != null)
			{
				ConfigurePiece(puzzlePiece, config);
				RegisterPiece(puzzlePiece);
				AddExplosionHighlightToFatJellies(puzzlePiece);
				AddHitpointsDisplay(puzzlePiece);
                // Raised only after modifiers, displays and registration are in place, so
                // subscribers see a fully built piece.
                onPieceSpawned(puzzlePiece);
 			}

			return puzzlePiece;
		}

        /// <summary>
        /// Non-jelly pieces always get None. A mixed color is reduced to one color, and any result
        /// outside First to Fifth falls back to First with a warning.
        /// </summary>
        private PuzzlePieceColor PickSafeColor(PuzzlePieceConfig config){
            if (config.Type != PuzzlePieceType.Jelly) {
                return PuzzlePieceColor.None;
            }
            var color = config.Color;
            if (EnumUtils.IsMixedColor (color)) {
                color = EnumUtils.SelectOneColor (color);
            }
            if(color != PuzzlePieceColor.First
                && color != PuzzlePieceColor.Second
                && color != PuzzlePieceColor.Third
                && color != PuzzlePieceColor.Fourth
                && color != PuzzlePieceColor.Fifth) {

                Debug.LogWarningFormat("PPBuilder: Unknown color in config: {0}; defaulting to blue", color);
                color = PuzzlePieceColor.First;
            }

            return color;
        }

        /// <summary>
        /// All modifiers are added in config order before any display is added, in a second pass. A
        /// Jelly modifier also adds the merge highlight.
        /// </summary>
        private void ConfigurePiece(PuzzlePiece piece, PuzzlePieceConfig config)
		{
			piece.Configure(config);

			foreach (ModifierConfig modifierConfig in config.ModifierConfigs)
			{
                if (modifierConfig.Type == ModifierType.HoldHighlight)
                {
                    BuildModifier<HoldHighlightModifier>(piece, modifierConfig);
                }
                if (modifierConfig.Type == ModifierType.Fixed)
				{
					BuildModifier<FixedModifier>(piece, modifierConfig);
				}
                if (modifierConfig.Type == ModifierType.Blocker)
                {
                    BuildModifier<BlockerModifier>(piece, modifierConfig);
                }
                if (modifierConfig.Type == ModifierType.DestroyOnLastHit)
				{
					BuildModifier<DestroyOnLastHitModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.NonDestroyable)
				{
					BuildModifier<NonDestroyableModifier>(piece, modifierConfig);
				}
                if (modifierConfig.Type == ModifierType.Spawn)
                {
                    BuildModifier<SpawnModifier>(piece, modifierConfig);
                }
                if (modifierConfig.Type == ModifierType.Fluidable)
                {
                    BuildModifier<FluidableModifier>(piece, modifierConfig);
                }
                if (modifierConfig.Type == ModifierType.FluidVolume)
                {
                    BuildModifier<FluidVolumeModifier>(piece, modifierConfig);
                }

				if (modifierConfig.Type == ModifierType.NonDestroyableFixed)
				{
					BuildModifier<NonDestroyableFixedModifier>(piece, modifierConfig);
				}

				if (modifierConfig.Type == ModifierType.Tutorial)
				{
					BuildModifier<TutorialModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.TutorialUIElement)
				{
					BuildModifier<TutorialUIElementModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.Mover)
				{
					BuildModifier<MoverModifier>(piece, modifierConfig);
				}

				if (modifierConfig.Type == ModifierType.Cloner)
				{
					BuildModifier<ClonerModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.GrowingBlock)
				{
					BuildModifier<GrowingBlockModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.Key)
				{
					BuildModifier<KeyModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.Lock)
				{
					BuildModifier<LockModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.MeteorBoost)
				{
					BuildModifier<MeteorBoostModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.GrowBoost)
				{
					BuildModifier<GrowBoostModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.SwapBoost)
				{
					BuildModifier<SwapBoostModifier>(piece, modifierConfig);
				}
				if (modifierConfig.Type == ModifierType.Jelly)
				{
					BuildModifier<JellyModifier>(piece, modifierConfig);
					piece.AddMergeHighlightModifier();
				}
				if (modifierConfig.Type == ModifierType.BadJelly)
				{
					BuildModifier<BadJellyModifier>(piece, modifierConfig);
				}
                    

            }
            foreach (ModifierConfig modifierConfig in config.ModifierConfigs)
            {
                // AddDisplay returns null for an empty display name, so the face displays below
                // are only added when a display exists to hold them.
                Transform display = AddDisplay(piece, modifierConfig.DisplayName);

                if (modifierConfig.Type == ModifierType.Jelly && display != null)
                {
                    Transform sadFace = AddDisplay(piece, "FaceDisplay");
                    // With worldPositionStays false, the face keeps its local position and scale
                    // under the parent display.
                    sadFace.SetParent(display, false);
                }
                if (modifierConfig.Type == ModifierType.BadJelly && display != null)
                {
                    Transform displayBad = AddDisplay(piece, "BadFaceDisplay");
                    displayBad.SetParent(display, false);
                }
            }
		}

		/// <summary>
		/// Counts only jellies whose Size is above 1, and is called before the piece is spawned.
		/// </summary>
		private void RecordSpawn(PuzzlePieceConfig config)
		{
            if (config.Type == PuzzlePieceType.Jelly && config.Size > 1)
            {
                Stats.FatJelliesSpawnedCount = Stats.FatJelliesSpawnedCount + 1;
            }
        }

		private void RegisterPiece(PuzzlePiece puzzlePiece)
        {
            var type = puzzlePiece.PersistentState.Type;
            switch(type)
            {
                case PuzzlePieceType.Jelly:
					MonoSingletons.Get<PieceMonitor>().RegisterJelly(puzzlePiece);
					break;
                default:
                    MonoSingletons.Get<PieceMonitor>().RegisterNonJellyPiece(puzzlePiece);
                    break;
                    
            }
		}

		private void UnregisterPiece(PuzzlePiece puzzlePiece)
		{
            var type = puzzlePiece.PersistentState.Type;
            switch (type)
            {
                case PuzzlePieceType.Jelly:
					MonoSingletons.Get<PieceMonitor>().UnregisterJelly(puzzlePiece);
					break;
                default:
                    MonoSingletons.Get<PieceMonitor>().UnregisterNonJellyPiece(puzzlePiece);
                    break;
                    
            }
		}

        private void AddExplosionHighlightToFatJellies(PuzzlePiece piece)
        {
            // Any piece with Size above 1 gets a HoldHighlight modifier, whatever its type.
            if(piece.Size > 1)
            {
                ModifierConfig config = new ModifierConfig(ModifierType.HoldHighlight);
                BuildModifier<HoldHighlightModifier>(piece, config);
            }
            
        }

        private void AddHitpointsDisplay(PuzzlePiece puzzlePiece)
        {
            if (puzzlePiece.IsHitable() || puzzlePiece.CanHandlePop())
            {
                AddDisplay(puzzlePiece, "HitpointsDisplay");
            }
        }

        private void BuildModifierAndDisplay<TModifier>(PuzzlePiece puzzlePiece, ModifierConfig modifierConfig) where TModifier : BasicModifier
		{
            BuildModifier<TModifier>(puzzlePiece, modifierConfig);
        }

		private void BuildModifier<TModifier>(PuzzlePiece puzzlePiece, ModifierConfig modifierConfig) where TModifier : BasicModifier
		{
			puzzlePiece.AddModifier<TModifier>(modifierConfig);
		}

        private Transform SpawnDisplayFromPool(string displayName, PuzzlePiece puzzlePiece)
        {
            return PoolManager.Pools["Displays"].Spawn(displayName, puzzlePiece.transform.position, Quaternion.identity, puzzlePiece.transform);
        }

        /// <summary>
        /// Reuses a child with this name if the piece already has one. Otherwise it spawns one from
        /// the Displays pool under the piece with unit scale and no rotation. Any BasicDisplay
        /// found is set to observe the piece and added to its Displays list, which the recycle
        /// handler later empties.
        /// </summary>
        private Transform AddDisplay(PuzzlePiece puzzlePiece, string displayName)
        {
            Transform displayTransform = null;
            if (!string.IsNullOrEmpty(displayName))
            {
                displayTransform = puzzlePiece.transform.Find(displayName);
                if(displayTransform == null)
                {
                    displayTransform = SpawnDisplayFromPool(displayName, puzzlePiece);
                    displayTransform.transform.localScale = Vector3.one;
                    displayTransform.transform.localRotation = Quaternion.identity;
                }

                BasicDisplay modifierDisplay = displayTransform.gameObject.GetComponent<BasicDisplay>();
				if (modifierDisplay != null)
				{
                    modifierDisplay.Observe(puzzlePiece);
					puzzlePiece.Displays.Add(modifierDisplay);
				}
            }

            return displayTransform;
        }

        /// <summary>
        /// In two passes, every display is reparented and reset before any is despawned. Displays
        /// marked DontDetach are reset but stay in place. The list is then cleared, and the piece
        /// is unregistered before its own despawn.
        /// </summary>
        private void HandlePuzzlePieceRecycle(PuzzlePiece puzzlePiece)
        {
            foreach (BasicDisplay display in puzzlePiece.Displays)
            {
                if (!display.DontDetach)
                {
                    display.CachedTransform.SetParent(puzzlePiece.CachedTransform);
                }
                display.Reset();
            }
            foreach (BasicDisplay display in puzzlePiece.Displays)
            {
                if (!display.DontDetach)
                {
                    if (!display.IsDespawned)
                    {
                        PoolManager.Pools["Displays"].Despawn(display.transform);
                    }
                }
            }
            puzzlePiece.Displays.Clear();

			UnregisterPiece(puzzlePiece);
            if (!puzzlePiece.IsDespawned)
            {
                PoolManager.Pools["PuzzlePieces"].Despawn(puzzlePiece.transform);
            }

        }
	}
}
