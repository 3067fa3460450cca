/*
 * Contract for a modifier that a puzzle piece holds in its Modifiers list. It is configured from a
 * ModifierConfig and reset for reuse. Query methods decide whether the piece may be touched,
 * collected, hit, popped, moved or merged, and action methods carry out each step. Most actions
 * have a matching event, such as OnTouch for Touch or OnMerge for Merge, so a view can follow the
 * modifier.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public interface IModifier
    {
        event Action<bool> OnHighlight;
        event Action<bool> OnTouch;
        event Action<bool> OnHold;
        event Action<Transform, int> OnGettingMerged;
        event Action<bool> OnPrepareForExplosion;
        event Action<MergeInfo> OnMerge;
        event Action<string> OnPlayVFX;
        event Action<CollectionReason> OnGettingCollected;
        event Action OnPlayerMoveAction;
        event Action OnPrepareForMerge;

        ModifierType Type { get; }

        void Configure(ModifierConfig config);

        void Reset();

        bool IsLostOnMerge();

        bool IsActive();
        bool IsTouchable(PuzzlePieceColor color);

        void Touch(bool touched);

        void Hold(bool held);

        void Highlight(bool highlighted);

        void PrepareForExplosion(bool prepared);

        bool CanAwardDestroyScore();

        bool IsCollectable();

        bool HasBlocker();
        bool IsAffectedByExplosions();

        /// <summary>
        /// Takes a 2D origin and a float damage, the same pair that IDamage exposes as Origin and
        /// Attack.
        /// </summary>
        void Hit(Vector2 origin, float damage);

        int HitpointsRemaining();

        bool IsFreeToMove();

        bool CanHandlePop();

        void Pop();

        float GetPopRadius();

        bool IsMergeableInto(IPuzzlePiece puzzlePiece);

        void PrepareForMerge();

        /// <summary>
        /// orderInMerge and totalMergeCount place this piece among all pieces in the merge.
        /// </summary>
        void Merge(int puzzlePieceSize, int orderInMerge, int totalMergeCount);

        void GetMergedInto(Transform destination, int orderInMerge);

        void GetCollected(CollectionReason collectionReason);
    }
}
