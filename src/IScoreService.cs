/*
 * Tracks the level score from matches, pops, hits and collections. A tier multiplier is set by
 * SelectTier and a bonus score is started separately. OnScoreChange passes the new int value.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface IScoreService : IService
    {
        event Action<int> OnScoreChange;

        int CurrentScore { get; }

        int BonusScore { get; }

        int TierMultiplier { get; }

        void SelectTier(int tier);

        void EndLevel();

        void StartBonusScore();

        void HandleMatch(List<IPuzzlePiece> matchedPieces);

        void HandlePop(IPuzzlePiece piece);
        void HandlePopCollect(IPuzzlePiece piece, int piecesInExplosion);

        void HandleHit(IPuzzlePiece piece, int piecesInExplosion);

        void HandlePieceCollect(IPuzzlePiece piece);
    }
}
