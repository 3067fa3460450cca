/*
 * Gives a colored jelly its size-driven behavior: merging with jellies of the same color, mass and
 * scale from its size, popping once it is large enough, and a squash bounce when it lands. Merge
 * raises the logical size up to a configured cap, and UpdateSizeRepresentation then recomputes the
 * rigidbody mass, the transform scale and the collider radius. The jelly config is fetched from
 * the config service on first use and cached. Pops, hits and merges raise visual callbacks and
 * then collect the piece.
 */
using System;
using DG.Tweening;
using UnityEngine;

/* 
 * JellyModifier.cs
 *  
 * A modifier to implement normal puzzle pieces.
 * The puzzle piece can be merged with other JellyModifiers if they are of the same color.
 */

namespace DorlaRia
{
    /// <summary>
    /// Sent with the OnMerge callback to describe the jelly that results from a merge.
    /// </summary>
    public struct MergeInfo
    {
        public readonly int JellySize;
        public readonly float JellyVisualSize;
        public readonly int OrderInMerge;
        public readonly int TotalMergeCount;

        public MergeInfo(int jellySize, float jellyVisualSize, int orderInMerge, int totalMergeCount)
        {
            JellySize = jellySize;
            JellyVisualSize = jellyVisualSize;
            OrderInMerge = orderInMerge;
            TotalMergeCount = totalMergeCount;
        }
    }

    public class JellyModifier : BasicModifier
    {
        private JellyConfig _jellyConfig;
        private JellyConfig JellyConfig
        {
            get
            {
                if (_jellyConfig == null)
                {
                    _jellyConfig = GetJellyConfig();
                }
                return _jellyConfig;
            }
        }

        // bounce animation upon arrival
        public float BounceMinVelocity = -3.0f;
        /// <summary>
        /// A bounce is armed while the jelly falls faster than BounceMinVelocity (-3), and it fires
        /// once the vertical velocity rises above -1, that is, when the fall is stopped.
        /// </summary>
        public float BounceVelocity = -1f;
        public float BounceTime = 0.8f;

        public int BounceVibrato = 8;
        public float Vx = 0.06f;
        public float Vy = -0.2f;

        /// <summary>
        /// Empty when no collect-color objective matches this jelly's color.
        /// </summary>
        public Option<RectTransform> ObjectiveDestination;

        public bool IsCurrentObjective
        {
            get
            {
               return ServiceLocator.Get<IObjectivesService>().IsCurrentObjective(ObjectiveConfigType.CollectColor, PPiece.PersistentState.ColorAsString());
            }
        }

        public float VisualSize { get; private set; }

        bool _bouncing;
        bool _canbounce;
        Tweener _bounceTweener;

        public JellyModifier()
        {
            Type = ModifierType.Jelly;
        }

        #region Static interface
        /// <summary>
        /// Returns the visual size for a given logical one.
        /// </summary>
        public static float GetVisualSizeForJellySize(int size, float fatJellySizeMultiplier)
        {
            // Size 1 always maps to 1; for example, size 3 with a multiplier of 0.5 gives 1 + 2 ×
            // 0.5 = 2.
            return 1 + (size - 1) * fatJellySizeMultiplier;
        }
        #endregion

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);
            // None means the scale follows the real size.
            UpdateSizeRepresentation(Option.None);
            ObjectiveDestination = ServiceLocator.Get<IObjectivesService>().ObjectiveLocatorHelper.TryGetObjectiveTransform(ObjectiveConfigType.CollectColor, PPiece.PersistentState.ColorAsString());
        }

        private JellyConfig GetJellyConfig()
        {
            var cfg = ServiceLocator.Get<IConfigService>().GetConfig<JellyConfig>();
            JPDebug.Assert((cfg).HasValue, "JellyModifier: Missing JellyConfig!");
            return cfg.Value;
        }

        /// <summary>
        /// Evaluates the bouncing state of this PuzzlePiece if this piece has more than 1 in size.
        /// </summary>
        private void EvaluateBouncing()
        {
            // Only jellies larger than size 1 bounce.
            if (PPiece.Size > 1)
            {
                // First stage: arm the bounce once a fast fall is seen.
                if (!_bouncing && !_canbounce)
                {
                    Vector2 v = PPiece.Rigidbody.velocity;

                    if (v.y < BounceMinVelocity)
                    {
                        _canbounce = true;
                    }
                }

                // Second stage: once armed, fire a single bounce when the fall stops, and block
                // any new one until it completes.
                if (!_bouncing && _canbounce)
                {
                    if (PPiece.Rigidbody.velocity.y > BounceVelocity)
                    {
                        _canbounce = false;
                        _bouncing = true;
                        // The punch squashes the scale wider and flatter, then springs back. When
                        // it completes, the scale is rebuilt from the current size, so a merge
                        // during the bounce shows up.
                        _bounceTweener = PPiece.CachedTransform.DOPunchScale(new Vector2(Vx, Vy), BounceTime, BounceVibrato, 1f).SetRecyclable(true).OnComplete(
                            delegate()
                            {
                                _bouncing = false;
                                UpdateSizeRepresentation(Option.None);
                            }).OnKill(
                            delegate()
                            {
                                // The tweener is recyclable, so the reference is dropped on kill
                                // to keep Reset from killing a tween that has been reused
                                // elsewhere.
                                _bounceTweener = null;
                            });
                    }
                }
            }
        }

        // event handling:

        void FixedUpdate()
        {
            EvaluateBouncing();
        }

        // debug:

        protected override void OnDrawGizmos()
        {
			base.OnDrawGizmos ();
			if (_canbounce)
			{
				Gizmos.color = Color.black;
				Gizmos.DrawSphere (transform.position, 0.375f);
			}
			if (_bouncing)
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawSphere (transform.position, 0.175f);
			}
        }

        // API:

        public override void Reset()
        {
            if(_bounceTweener != null)
            {
                // Killing without completing means OnComplete does not run; the scale is rebuilt
                // by UpdateSizeRepresentation below instead.
                _bounceTweener.Kill(false);
            }

            base.Reset();

            UpdateSizeRepresentation(Option.None);
        }

        public override bool IsLostOnMerge()
        {
            return false;
        }

        public override bool IsTouchable(PuzzlePieceColor color)
        {
            // A color mask touches this jelly when it holds every bit of the jelly's color; extra
            // bits in the mask are allowed.
            return (color & PPiece.PersistentState.Color) == PPiece.PersistentState.Color;
        }

        public override bool IsAffectedByExplosions()
        {
            // Jellies too small to pop are hit by explosions and can be collected, while jellies
            // that can pop are neither.
            return !CanHandlePop();
        }

        public override bool IsCollectable()
        {
            return !CanHandlePop();
        }

        public override bool CanHandlePop()
        {
            // The piece can pop once its size reaches the configured minimum.
            return PPiece.Size >= JellyConfig.JellyMinPopSize;
        }

        public override float GetPopRadius()
        {
            float radiusToUse;
            // A positive terminal radius replaces the size-based radius for terminal pieces.
            if (PPiece.IsTerminal && JellyConfig.TerminalJellyRadius > 0f)
            {
                radiusToUse = JellyConfig.TerminalJellyRadius;
            }
            else
            {
                // The radius grows with the square of the size, so doubling the size quadruples
                // the added part.
                radiusToUse = 0.5f + Mathf.Pow(PPiece.Size, 2) * STANDARD_EXPLOSION_FACTOR;
            }
            return radiusToUse;
        }

        /// <summary>
        /// The order is pop visuals first, then the level's explosion at the same radius, then
        /// collection.
        /// </summary>
        public override void Pop()
        {
            float radius = GetPopRadius();

            //play pop animation
            Callback(CallbackType.OnPop, radius);

            //explode lock blocks and handle big boss explosions
            ServiceLocator.Get<ILevelPlayService>().ExplodePiece(PPiece, radius);

            //actual collection
            PPiece.Collect(CollectionReason.Popped);
        }

        public override void Hit(Vector2 origin, float damage)
        {
            Callback(CallbackType.OnHit, 0f);
            // Any hit collects the jelly, whatever the damage.
            PPiece.Collect(CollectionReason.Hit);
        }

        public override int HitpointsRemaining()
        {
            // A jelly always counts as having a single hitpoint left.
            return 1;
        }

        public override bool IsMergeableInto(IPuzzlePiece puzzlePiece)
        {
            // Needs an exact color match, unlike the mask test in IsTouchable.
            return puzzlePiece.PersistentState.Color == PPiece.PersistentState.Color;
        }

        public override void Merge(int puzzlePieceSize, int orderInMerge, int totalMergeCount)
        {
            // The size is capped; for example, a cap of 5 with size 4 merging size 3 gives 5.
            PPiece.Size = Mathf.Min(JellyConfig.JellyMaxMergeSize, PPiece.Size + puzzlePieceSize);
            UpdateSizeRepresentation(Option.None);

            //play merge sound
            Callback(CallbackType.OnMerge, new MergeInfo(PPiece.Size, VisualSize, orderInMerge, totalMergeCount));
        }

        public override void GetMergedInto(Transform destination, int orderInMerge)
        {
            Callback(CallbackType.OnGettingMerged, destination, orderInMerge);
            PPiece.Collect(CollectionReason.GotMergedInto);
        }

        public override void GetCollected(CollectionReason collectionReason)
        {
            // A collected jelly is shown at size-one scale, while its mass still follows the real
            // size.
            UpdateSizeRepresentation(1);

            base.GetCollected(collectionReason);
        }

        // helper:

        public void UpdateSizeRepresentation(Option<int> fakeVisualSize)
        {
            UpdateMass();
            UpdateScale(fakeVisualSize);
        }

        private void UpdateMass()
        {
            //if the size is still 1
            if (PPiece.Size == 1)
            {
                //use the base mass
                PPiece.Rigidbody.mass = JellyConfig.SmallJellyMass;
            }
            else
            {
                //use the size as multiplier for the base mass
                PPiece.Rigidbody.mass = PPiece.Size * JellyConfig.FatJellyMassBase;
            }
        }

        private void UpdateScale(Option<int> fakeVisualSize)
        {
            // A fake visual size changes only the scale; mass always uses the real size.
            int sizeToUse = fakeVisualSize.HasValue ? fakeVisualSize.Value : PPiece.Size;
            VisualSize = GetVisualSizeForJellySize(sizeToUse, JellyConfig.FatJellySizeMultiplier);
            gameObject.transform.localScale = new Vector3(VisualSize, VisualSize, 1);

            //make sure that the collider is big enough
            PPiece.UpdateRadius();
        }

        internal void AnimateObjective()
        {
            Callback(CallbackType.OnObjectiveAnimating);
        }
    }
}
