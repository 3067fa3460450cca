/*
 * Drives the on-screen look of a jelly piece by reacting to events raised by the piece's jelly
 * modifier. Observe subscribes handlers for touch, highlight, pop, explosion preparation, merging
 * and collection, and Reset unsubscribes them, so a reused display follows only its current piece.
 * The touch, highlight and explosion-preparation flags together choose which sprite is shown.
 * Merge handlers adjust sorting order and pull merged jellies onto the merger, while pop and
 * collection handlers defer explosion particles, audio and objective fly-outs through
 * CallWhenReady. Terminal pieces also carry a pooled particle effect that is spawned once and
 * returned to its pool on Reset.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

namespace DorlaRia
{
    public class JellyDisplay : AnimatedDisplay
    {
        /// <summary>
        /// Set by the highlight and touch handlers; together with _touched it decides whether a
        /// sprite change is allowed, so the default sprite comes back only when both are false.
        /// </summary>
        protected bool                _highlighted;
        protected bool                _touched;
        protected bool                _preparedForExplosion;
        /// <summary>
        /// Guards CheckIfTerminal so the terminal effect is spawned at most once between resets.
        /// </summary>
        protected bool                _isTerminal;
        /// <summary>
        /// Pooled particle effect parented to this display while the piece is terminal, and null
        /// otherwise.
        /// </summary>
        protected TerminalJellyStateVFX       _terminalStateVfx;
        protected JellyModifier               _jellyModifier;

        /// <summary>
        /// Length of the pull-in tween used when this jelly gets merged. It stays 0 when no config
        /// service is registered, giving a zero-length pull-in.
        /// </summary>
        private float _mergeDuration = 0f;
        /// <summary>
        /// While true, Update re-places this display relative to _target on every frame, so it
        /// follows the merger even if the merger moves.
        /// </summary>
        private bool  _movingToTarget;
        private Transform _target;
        /// <summary>
        /// Offset from the merger, which the merge tween shrinks to zero.
        /// </summary>
        private Vector3   _displacementFromTarget;
        /// <summary>
        /// Sorting offset saved in HandlePrepareForMerge and restored when the last merge arrives.
        /// </summary>
        private int       _originalSortingOrderOffset;

        public static string ANIM_JELLY_GET_MERGED = string.Empty;

        public static float TERMINAL_VFX_VERT_DISPLACEMENT = -0.12f;

        /// <summary>
        /// The merger draws above every merged jelly: merged ones get 1000 plus 10 per merge
        /// position, which stays below 2000 for positions under 100.
        /// </summary>
        public static int MERGER_SO_OFFSET = 2000;
        public static int MERGED_SO_OFFSET = 1000;

        //////////////////////////////////////////////////////////////////////
        // Mono

        public JellyDisplay()
            : base()
        {
            // Default type; Observe switches it to KeyJelly for pieces that carry a Key modifier.
            DisplayType = DisplayType.Jelly;
        }

        protected void Awake()
        {
            // A missing config service leaves _mergeDuration at 0.
            var configService = ServiceLocator.Get<IConfigService>();
            if(configService != null)
            {
                var jellyConfig = configService.GetConfig<JellyConfig>();
                JPDebug.Assert(jellyConfig.HasValue, "JellyDisplay: Missing JellyConfig.");

                var jelly = jellyConfig.Value;
                _mergeDuration = jelly.MergeDurationInSeconds;
            }
        }

        protected override void Update()
        {
            base.Update();

            if(_movingToTarget)
            {
                // The position is rebuilt from the target on every frame instead of being tweened
                // directly, so the jelly still lands on a merger that moves.
                transform.position = _target.position + _displacementFromTarget;
            }
        }

        #region API

        /// <summary>
        /// Resets all data from last use.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _highlighted = false;
            _touched = false;
            _preparedForExplosion = false;
            if(_jellyModifier != null)
            {
                // Unsubscribing before the reference is dropped stops the previous piece's events
                // from driving this display after it is reused.
                _jellyModifier.OnTouch -= HandleOnTouch;
                _jellyModifier.OnHighlight -= HandleOnHighlight;
                _jellyModifier.OnPop -= HandleOnPop;
                _jellyModifier.OnGettingMerged -= HandleOnGettingMerged;
                _jellyModifier.OnPrepareForExplosion -= HandleOnPrepareForExplosion;
                _jellyModifier.OnGettingCollected -= HandleGettingCollected;
                _jellyModifier.OnMerge -= HandleOnMerge;

                _jellyModifier.OnPrepareForMerge -= HandlePrepareForMerge;
            }
            _jellyModifier = null;
            // Cleared so the next Observe can show the terminal effect again.
            _isTerminal = false;

            DespawnTerminalStateVFX();
        }

        /// <summary>
        /// Observes the given piece's modifiers and properties.
        /// </summary>
        /// <param name="puzzlePiece"></param>
        public override void Observe(PuzzlePiece puzzlePiece)
        {
            base.Observe(puzzlePiece);

            // Cached for the later ConfigureForColour and explosion calls made during merges and
            // pops.
            _pieceColor = puzzlePiece.PersistentState.Color;

            var jellyModifier = puzzlePiece.GetModifier(ModifierType.Jelly);
            if(jellyModifier.HasValue)
            {
                _jellyModifier = jellyModifier.Value as JellyModifier;
                _jellyModifier.OnTouch += HandleOnTouch;
                _jellyModifier.OnHighlight += HandleOnHighlight;
                _jellyModifier.OnPop += HandleOnPop;
                _jellyModifier.OnGettingMerged += HandleOnGettingMerged;
                _jellyModifier.OnPrepareForExplosion += HandleOnPrepareForExplosion;
                _jellyModifier.OnGettingCollected += HandleGettingCollected;
                _jellyModifier.OnMerge += HandleOnMerge;

                _jellyModifier.OnPrepareForMerge += HandlePrepareForMerge;
            }

            // Key-carrying jellies use the KeyJelly display type, which HandlePrepareForMerge
            // later sets back to Jelly.
            if(puzzlePiece.HasModifier(ModifierType.Key))
            {
                DisplayType = DisplayType.KeyJelly;
            }
            else
            {
                DisplayType = DisplayType.Jelly;
            }

            ConfigureForColour(_pieceColor, puzzlePiece.Size);

            // Only a change from false to true spawns the terminal effect; an already terminal
            // display is left as it is.
            CheckIfTerminal(puzzlePiece.IsTerminal);
        }

        /// <summary>
        /// Dims or undims the display.
        /// </summary>
        /// <param name="dimmed"></param>
        public override void Dim(bool dimmed)
        {
            // Repeated calls with the same state return early, so the base Dim and the terminal
            // effect only see real changes.
            if(dimmed == _dimmed)
            {
                return;
            }

            base.Dim(dimmed);

            if(_terminalStateVfx != null)
                _terminalStateVfx.Dim(dimmed);
        }
        #endregion // API

        #region Terminal Pieces

        protected void CheckIfTerminal(bool terminal)
        {
            if(!_isTerminal && terminal)
            {
                _isTerminal = true;
                ShowTerminalStateVFX();
            }
        }

        protected void ShowTerminalStateVFX()
        {
            // Spawned from the Particles pool as a child of this display at its local origin, so
            // it moves and scales with the jelly.
            Transform vfxTransform = PoolManager.Pools["Particles"].Spawn(VFXConfig.VFX_JELLY_STATE_TERMINAL, Vector3.zero, Quaternion.identity, CachedTransform);

            _terminalStateVfx = vfxTransform.GetComponent<TerminalJellyStateVFX>();

            // We need to displace it in the Y axis a little bit because it doesn't look great
            _terminalStateVfx.CachedTransform.localPosition = new Vector3(0, JellyDisplay.TERMINAL_VFX_VERT_DISPLACEMENT, 0);

            // Receives the piece's colour and this display's dim colour.
            _terminalStateVfx.Configure(_jellyModifier.PPiece.PersistentState.Color, _dimColor);
        }

        protected void DespawnTerminalStateVFX()
        {
            if(_terminalStateVfx != null)
            {
                // The effect is reparented to the pool before it is despawned so it isn't left
                // under this display. SetParent keeps the world scale by default, so the local
                // scale is reset to one for the next spawn.
                _terminalStateVfx.CachedTransform.SetParent(PoolManager.Pools["Particles"].gameObject.transform);
                _terminalStateVfx.CachedTransform.localScale = Vector3.one;
                PathologicalGames.PoolManager.Pools["Particles"].Despawn(_terminalStateVfx.CachedTransform);
                _terminalStateVfx = null;
            }
        }
        #endregion // Terminal Pieces

        #region Merge Stuff

        private void HandlePrepareForMerge()
        {
            // The merger's own sprite stays hidden until HandleMergeFinished re-enables it. Its
            // sorting offset is raised to MERGER_SO_OFFSET so that incoming jellies draw beneath
            // it.
            MySpriteRenderer.enabled = false;

            _originalSortingOrderOffset = _sortingOrderOffset;
            SetSortingOrderOffset(MERGER_SO_OFFSET);

            // Turns a KeyJelly back into the plain Jelly type for the merge.
            DisplayType = DisplayType.Jelly;
        }

        private void HandleMergeFinished()
        {
            MySpriteRenderer.enabled = true;
            SetSortingOrderOffset(_originalSortingOrderOffset);

            // A merge can make the merger terminal, so the terminal check runs again here.
            CheckIfTerminal(_jellyModifier.PPiece.IsTerminal);
        }

        private void HandleOnMerge(MergeInfo mergeInfo)
        {
            // Change the texture if necessary
            if(mergeInfo.JellyVisualSize > 1)
            {
                // Sprites are chosen again for the new jelly size only when the visual size
                // exceeds 1.
                ConfigureForColour(_pieceColor, mergeInfo.JellySize);
            }

            // If that's the latest jelly merged into us, we stop the merger animation
            if(mergeInfo.OrderInMerge == mergeInfo.TotalMergeCount)
            {
                // Example: with TotalMergeCount 3, the calls with OrderInMerge 1 and 2 only
                // resize. The third call restores the sprite, the sorting order and the terminal
                // state.
                HandleMergeFinished();
            }
        }

        #endregion // Merge Stuff

        #region Objective, Hit & Pop's Modifier Handling

        private void HandleGettingCollected(CollectionReason collectionReason)
        {
            // Hit and Matched collections play the collect animation and then the explosion. Any
            // other reason only sends the jelly to its objective.
            switch(collectionReason)
            {
                case CollectionReason.Hit:
                case CollectionReason.Matched:
                    // Override animation queue with a specific animation
                    PlaySpriteAnimation("jelly_body_collect_matched3", false);

                    // Deferred through CallWhenReady. The explosion here uses a fixed radius of
                    // 0.375 instead of a pop radius.
                    CallWhenReady(() =>
                    {
                        // We show the explosion in any of these cases
                        ShowExplosion(0.375f, _jellyModifier.PPiece.Size);

                        // The fly-out runs only when the jelly has an objective destination and is
                        // currently an objective.
                        if(_jellyModifier.ObjectiveDestination.HasValue && _jellyModifier.IsCurrentObjective)
                        {
                            CollectObjectiveAnimation();
                        }
                    });
                break;

                case CollectionReason.GotMergedInto:
                default:
                    if(_jellyModifier.ObjectiveDestination.HasValue && _jellyModifier.IsCurrentObjective)
                    {
                        // A merged-in jelly was hidden by its merge tween;
                        // CollectObjectiveAnimation reactivates it.
                        CallWhenReady(CollectObjectiveAnimation);
                    }
                break;
            }
        }

        private void HandleOnPrepareForExplosion(bool prepared)
        {
            // Stored so the highlight and touch handlers can see it.
            _preparedForExplosion = prepared;

            if(_preparedForExplosion)
            {
                SwapSprite(CachedJellySprite.PreparedForExplosion);
                // The shake plays in a loop while the jelly is prepared.
                PlaySpriteAnimation("jelly_body_shake", true);
                return;
            }

            // When preparation is withdrawn, a touched or highlighted jelly keeps its current
            // sprite. Only an idle one returns to Default.
            if(_touched || _highlighted)
            {
                return;
            }

            SwapSprite(CachedJellySprite.Default);
        }

		private void HandleOnGettingMerged(Transform destination, int orderInMerge)
		{
            // Example: the third merged jelly gets offset 1030. It draws above the first (1010)
            // and the second (1020) but below the merger's 2000.
            SetSortingOrderOffset(MERGED_SO_OFFSET + (orderInMerge * 10));

            CallWhenReady(() =>
            {
                // The sorting order changes at once, but the pull-in itself is deferred through
                // CallWhenReady.
                DoGetMergedInto(destination, orderInMerge);
            });
		}

        private void DoGetMergedInto(Transform destination, int orderInMerge)
        {
            // The merge position is also passed to the jelly audio.
            PlayGettingMergedTween(destination);

            // Audio
            _jellyModifier.PPiece.JellyAudio.PlayJellyGetMerged(orderInMerge);
        }

        private void PlayGettingMergedTween(Transform destination)
        {
            _movingToTarget = true;
            _target = destination;

            // Captured before the tween starts. While _movingToTarget is set, Update adds this
            // offset to the target's position on every frame.
            _displacementFromTarget = transform.position - _target.position;

            // Example: a jelly starting 1 unit to the right of the merger has its offset shrink
            // from (1,0,0) to zero with an InCirc ease over _mergeDuration.
            Sequence s = DOTween.Sequence()
                .Append(DOTween.To(() => _displacementFromTarget, x => _displacementFromTarget = x, Vector3.zero, _mergeDuration)
                                .SetEase(Ease.InCirc)
                        .OnComplete(() =>
                        {
                            // Once the offset reaches zero the jelly sits on the merger. Following
                            // stops and the jelly is hidden; CollectObjectiveAnimation can show it
                            // again.
                            _movingToTarget = false;
                            gameObject.SetActive(false);
                        }));
            PlayTweenAnimation(s);
        }

        private void CollectObjectiveAnimation()
        {
            // Reactivates the object in case the merge tween hid it.
            gameObject.SetActive(true);

            _jellyModifier.AnimateObjective();
            SwapSprite(CachedJellySprite.Spirit);

            // Only the destination's position at this moment is used; the move does not follow it
            // afterwards.
            Vector3 objectiveDestination = _jellyModifier.ObjectiveDestination.Value.position;
            Sequence s = DOTween.Sequence()
                .Append(transform.DOMove(objectiveDestination, 0.5f, false)
                .SetEase(Ease.InOutBack));
            PlayTweenAnimation(s);
        }

        private void HandleOnPop(float popRadius)
		{
            // Two deferred steps run in order: a squash-and-recover prelude, then the explosion
            // sized by popRadius.
            CallWhenReady(ShowPreludeToExplosion);

            CallWhenReady(() =>
            {
                ShowExplosion(popRadius, _jellyModifier.PPiece.Size);
            });
		}

        private void ShowPreludeToExplosion()
        {
            var originalScale = CachedTransform.localScale;
            // Example: a local scale of (1.2, 1.2, 1) becomes (0.96, 0.96, 1) and then grows back
            // over 0.2 s. Z is forced to 1.
            CachedTransform.localScale = new Vector3(originalScale.x * 0.8f, originalScale.y * 0.8f, 1);

            Sequence s = DOTween.Sequence()
                .Append(CachedTransform.DOScale(originalScale, 0.2f))
                .SetEase(Ease.InQuint);
            PlayTweenAnimation(s);
        }

        protected void HandleOnHighlight(bool highlighted)
        {
            _highlighted = highlighted;

            // Only a jelly that is neither highlighted nor touched is returned to Default here.
            // Highlighting alone changes no sprite, and a touched jelly keeps whatever
            // HandleOnTouch set.
            if(_highlighted && !_touched)
            {
                return;
            }

            if(_touched)
            {
                return;
            }

            SwapSprite(CachedJellySprite.Default);
        }

        protected void HandleOnTouch(bool touched)
        {
            _touched = touched;

            // The Touched sprite needs both touch and highlight; every other combination shows
            // Default.
            if(_touched && _highlighted)
            {
                SwapSprite(CachedJellySprite.Touched);
                return;
            }

            SwapSprite(CachedJellySprite.Default);
        }
        #endregion // Objective, Hit & Pop's Modifier Handling
        #region Explosion Stuff

        private void ShowExplosion(float radius, int size)
        {
            // The radius is multiplied by 2.5 and divided by the display's X scale. Example: a pop
            // radius of 0.375 at scale 1.5 gives 0.9375 / 1.5 = 0.625.
            float adjustedRadius = radius * 2 * 1.25f / CachedTransform.localScale.x;
            // Tutorial pieces draw their explosion on the TutorialVFX layer; all others use VFX.
            int layerID = _jellyModifier.PPiece.IsActiveInTutorial ? SortingLayer.NameToID("TutorialVFX") : SortingLayer.NameToID("VFX");
            var config = new ExplosionConfig(this, CachedTransform.position, CachedTransform.localScale.x, adjustedRadius, Option.None, _pieceColor, layerID);
            string animToPlay = GetAnimToPlay(size);

            PlayParticleAnimation(animToPlay, config, true);

            // Terminal jellies add an extra particle burst at the jelly's position that is not
            // parented to the display.
            if(_isTerminal)
            {
                PoolManager.Pools["Particles"].Spawn(VFXConfig.VFX_JELLY_POP_TERMINAL_PARTICLES, CachedTransform.position, Quaternion.identity);
            }

            // Audio
            _jellyModifier.PPiece.JellyAudio.PlayJellyPop(size < (int)PuzzlePieceSize.Normal, _isTerminal);
        }

        private string GetAnimToPlay(int size)
        {
            // Terminal is tested first, so it wins over the size thresholds. After that, sizes at
            // or above Large get the large effect, sizes above Normal get the medium one, and
            // Normal or smaller get the small one.
            if(size == (int)PuzzlePieceSize.Terminal)
            {
                return VFXConfig.VFX_JELLY_POP_TERMINAL;
            }

            if(size >= (int)PuzzlePieceSize.Large)
            {
                return VFXConfig.VFX_JELLY_POP_LARGE;
            }

            if(size > (int)PuzzlePieceSize.Normal)
            {
                return VFXConfig.VFX_JELLY_POP_MEDIUM;
            }

            return VFXConfig.VFX_JELLY_POP_SMALL;
        }
        #endregion // Explosion Stuff
    }
}
