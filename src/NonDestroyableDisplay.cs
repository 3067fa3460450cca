/*
 * Displays a piece that carries a NonDestroyable or NonDestroyableFixed modifier. Observe picks
 * that modifier through the overridable GetObservableModifier, subscribes to its merge event, and
 * shows or hides the sprite depending on whether explosions affect it. It then reads the objective
 * scale from the jelly config. When the piece gets merged, the display keeps its scale, travels to
 * the destination and is hidden when it arrives. Reset clears the animation state directly instead
 * of going through the base Reset.
 */
using DG.Tweening;
using UnityEngine;

namespace DorlaRia
{
    public class NonDestroyableDisplay : AnimatedDisplay
    {
        private float _objectiveVisualScale;

        public NonDestroyableDisplay()
            : base()
        {
        }

        #region API

        /// <summary>
        /// Observes the given piece's modifiers and properties.
        /// </summary>
        /// <param name="puzzlePiece"></param>
        public override void Observe(PuzzlePiece puzzlePiece)
        {
            base.Observe(puzzlePiece);

            IModifier observableModifier = GetObservableModifier(puzzlePiece);
            if(observableModifier != null)
            {
                observableModifier.OnGettingMerged += HandleOnGettingMerged;
                // The sprite is hidden when the modifier is affected by explosions and shown
                // otherwise.
                SetupVisuals(observableModifier.IsAffectedByExplosions());
            }

            SetObjectiveVisualScale();
        }

        /// <summary>
        /// Determines and returns the proper modifier to observe.
        /// </summary>
        /// <param name="puzzlePiece"></param>
        /// <returns></returns>
        protected virtual IModifier GetObservableModifier(PuzzlePiece puzzlePiece)
        {
            IModifier observableModifier = null;

            // NonDestroyable takes precedence, and NonDestroyableFixed is checked only when it is
            // absent. The result is null when neither exists.
            var nonDestroyableModifier = puzzlePiece.GetModifier(ModifierType.NonDestroyable);
            if(nonDestroyableModifier.HasValue)
            {
                observableModifier = nonDestroyableModifier.Value;
            }
            else
            {
                var nonDestroyableFixedModifier = puzzlePiece.GetModifier(ModifierType.NonDestroyableFixed);
                if(nonDestroyableFixedModifier.HasValue)
                {
                    observableModifier = nonDestroyableFixedModifier.Value;
                }
            }

            return observableModifier;
        }

        /// <summary>
        /// Resets all data from last use.
        /// </summary>
        public override void Reset()
        {
            // The offset is subtracted from the renderer's order before it is zeroed. Example:
            // order 2005 with offset 2000 goes back to 5.
            MySpriteRenderer.sortingOrder -= _sortingOrderOffset;

            _sortingOrderOffset = 0;

            MySpriteRenderer.enabled = true;

            MyAnimation.Stop();
            MySpriteRenderer.enabled = true;

            _spriteAnimationQueue.Clear();
            _actionQueue.Clear();
            _isAnimatingSprites = false;

            IsAnimatingTweens = false;
            IsAnimatingParticles = false;

            // Undims last, so the display starts its next use undimmed.
            Dim(false);
        }

        public override void ConfigureForColour(PuzzlePieceColor color, int size = 1)
        {
            // The size argument is ignored; the Normal collection for the colour and the current
            // DisplayType is always used.
            Sprites = ResourceLocator.GetSpriteCollectionContainer(color, DisplayType, CollectionSizeType.Normal);
            UpdateSprite();
        }
        #endregion // API

        #region Handlers

        private void HandleOnGettingMerged(Transform destination, int orderInMerge)
        {
            // Keep object scale during merging
            KeepScale(_objectiveVisualScale, CachedTransform.lossyScale.x);

            // Without a destination the display is hidden at once. Otherwise it moves there over
            // 0.5 s and is hidden when the move completes.
            if(destination == null)
            {
                SetupVisuals(true);
                return;
            }

            var sequence = DOTween.Sequence();

            // Move to target
            sequence.Append(transform.DOMove(destination.position, 0.5f, false).OnComplete(() =>
                                                                                            {
                                                                                                SetupVisuals(true);
                                                                                            }));

            PlayTweenAnimation(sequence);
        }

        private void SetupVisuals(bool hitable)
        {
            MySpriteRenderer.enabled = !hitable;
        }
        #endregion // Handles

        private void SetObjectiveVisualScale()
        {
            Option<JellyConfig> jellyConfig = ServiceLocator.Get<IConfigService>().GetConfig<JellyConfig>();
            // The config is read on every Observe, and the assertion only reports when it is
            // missing.
            JPDebug.Assert(jellyConfig.HasValue, "NonDestroyableModifier: Missing JellyConfig.");
            JellyConfig jelly = jellyConfig.Value;
            _objectiveVisualScale = jelly.ObjectiveVisualScale;
        }
    }
}
