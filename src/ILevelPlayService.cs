/*
 * Contract for running one puzzle level. A level is prepared by NodePath, played, paused and
 * ended, while touch input and boost actions are forwarded to it. Gameplay is reported through
 * events, most of which carry the affected piece or the current LevelPlayStats, so views and other
 * services can react without polling. Pieces are handled through IPuzzlePiece, except that
 * ExecuteBoost takes a list of concrete PuzzlePiece objects.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface ILevelPlayService : IService
    {
        // gameplay events
        event Action OnChainReaction;
        event Action<IPuzzlePiece> OnPieceCollected;
        event Action<LevelPlayStats> OnLevelStatsUpdated;

        event Action<LevelPlayStats> OnPlayerMoveStarted;
        event Action<LevelPlayStats> OnPlayerMoveAboutToFinish;
        event Action<LevelPlayStats> OnPlayerMoveFinished;

        event Action<int, int> OnCascadeDrop;
        event Action OnBoostResolved;
        event Action OnMoveCancelled;

        event Action<IPuzzlePiece, int> OnGettingMerged;
        event Action<IPuzzlePiece, int, float> OnStartingMerge; // piece, size merged into, time to approach absorbing piece
        event Action<List<IPuzzlePiece>> OnMatch;
        event Action<IPuzzlePiece> OnPop;
        event Action<IPuzzlePiece, int> OnExplodeCollect;
        event Action<IPuzzlePiece, int> OnExplodeHit;

        LevelPlayModel LevelPlayModel { get; }
        NodePath LastPlayedLevel { get; }

        bool IsPlaying { get; }

        void PrepareLevel(NodePath levelID);

        void PlayLevel();
        void Reset();
        void EndLevel();

        /// <summary>
        /// touchedObject is an Option because a touch may not land on a piece.
        /// touchOverBlockingUIElement tells the handler how the touch relates to blocking UI.
        /// </summary>
        void HandleInput(TouchStatus touchStatus, Option<IPuzzlePiece> touchedObject, Vec2 position, TouchController.TouchBlockerState touchOverBlockingUIElement);
        void StopProcessingInputs();

        void ExplodePiece(IPuzzlePiece piece, float explosionRadius);
        void HandlePieceHit(IPuzzlePiece piece);
        void CollectPiece(IPuzzlePiece piece);
        void CollectModifiers(IEnumerable<IModifier> modifiers);

        void AcknowledgeMove(IPuzzlePiece piece);

        LevelPlayStats GetCurrentLevelStats();

        void EndRound();

        void PauseGame();
        void UnPauseGame(float delayInSecs = 0f);

        int TouchedJellyCount();
        int TotalTouchedJellySize();

        /// <summary>
        /// A boost is armed by type alone, while charging takes the full BoostConfig.
        /// </summary>
        void ArmBoost(BoostType typeToArm);
        void ChargeBoost(BoostConfig boostConfig);
        void ExecuteBoost(Boost boost, List<PuzzlePiece> affectedPieces);
        
        void MockNewRoundForBoostResolution(int tasksToCarryOut);
        
        void StartSplashTime();
        void SplashTimePhasePop();
    }
}
