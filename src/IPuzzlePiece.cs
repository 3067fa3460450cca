/*
 * Contract for a puzzle piece on the board: its size, color, radius, modifiers, displays and
 * persistent data. It also covers the piece's touch, merge, pop, hit and collect actions. Most
 * actions take an optional delay that defaults to 0, and color and growth changes can be marked as
 * round actions. Events pass the concrete PuzzlePiece rather than the interface. HitInfo records
 * hit data, and ExplosionState names None, Ongoing and Completed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public interface IPuzzlePiece
    {
        event Action<PuzzlePiece> OnPop;
        event Action<PuzzlePiece> OnHit;

        event Action<PuzzlePiece> OnCollect;

        event Action<PuzzlePiece> OnMerge;
        event Action<PuzzlePiece> OnMergeFinished;
        event Action<PuzzlePiece> OnGettingMerged;

        event Action<PuzzlePiece> OnRadiusChanged;

        /// <summary>
        /// Has a setter, so the persistent data can be replaced from outside.
        /// </summary>
        PersistentPieceData PersistentState { get; set; }

        List<IModifier> Modifiers { get; }
        List<BasicDisplay> Displays { get; }

        int RemainingHitsToResolve { get; }
        List<HitInfo> ExplosionsThatHitMe { get; }

        bool HasModifier(ModifierType type);
        Option<IModifier> GetModifier(ModifierType type);

        int SortingOrderOffset { get; }

        int Size { get; set; }

        HitInfo HitData { get; }

        void Configure(PuzzlePieceConfig config);

        void SetColor(PuzzlePieceColor color, bool asRoundAction = false, float delay = 0f);
        void GrowToSize(int size, bool asRoundAction = false, float delay = 0f);

        bool CanGrow();


        //Transform
        Transform CachedTransform { get; }

        bool IsOnScreen { get; }

        void DespawnSilently();
        void PrepareForTutorialStep(Option<int> step);

        bool IsToucheable(PuzzlePieceColor color);

        // status
        bool IsSelectable { get; }
        bool IsAlive { get; }
        bool Touched { get; }
        void Touch(bool touched);

        bool Held { get; }
        void Hold(bool held);

        bool Highlighted { get; }
        void Highlight(bool highlighted);
        void PrepareForExplosion(bool prepared, float delay = 0f);
        void Dim(bool dimmed);
        void SetDimPower(float power);

        bool IsCollectable();

        void Collect(CollectionReason collectionReason, float delay = 0f);

        bool CanAwardDestroyScore();

        //merging
        bool IsAboutToGetMerged { get; }
        /// <summary>
        /// Takes the piece that would absorb this one.
        /// </summary>
        bool IsMergeableInto(IPuzzlePiece merger);

        /// <summary>
        /// orderInMerge places this piece in the sequence of pieces being merged into the given
        /// piece.
        /// </summary>
        void GetMergedInto(IPuzzlePiece piece, int orderInMerge, float delay = 0f);

        void PrepareForMerge(float delay = 0f);

        /// <summary>
        /// totalMergeCount gives the size of the whole merge alongside this piece's order in it.
        /// </summary>
        void Merge(IPuzzlePiece puzzlePiece, int orderInMerge, int totalMergeCount, float delay = 0f);

        // pop
        bool IsPopped { get; }
        bool CanHandlePop();
        void Pop(float delay = 0f);

        float GetPopRadius();

        // hit
        bool IsHitable();
        /// <summary>
        /// Carries a HitInfo along with the origin and damage, so the hit stays tied to its HitID.
        /// </summary>
        void Hit(Vector2 origin, float demage, HitInfo hitData, float delay = 0f);

        void ShowHitpoints(bool show);

        int HitpointsRemaing();

        // move
        bool IsFreeToMove();
        void TrySetKinematic(bool state);

        Vector2 DisplacementSinceTouch { get; }

        // configuration
        float Radius { get; }
    }

    /// <summary>
    /// Plain value struct, so each copy is independent, and both fields default to 0.
    /// </summary>
    public struct HitInfo
    {
        public int PiecesInExplosionCount;
        public int HitID;
    }

    /// <summary>
    /// None is the zero default, followed by Ongoing and Completed.
    /// </summary>
    public enum ExplosionState
    {
        None,
        Ongoing,
        Completed
    }
}
