using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Keeps count of what the running round still has to play out: the pieces acting in the
    /// player's move and every piece an explosion reaches. Each acknowledged task counts down;
    /// when none is left the round is over and LevelPlayService.EndRound raises the end of the
    /// move. While a round runs the player has no control.
    /// </summary>
    public class LevelPlayRoundAdministrator
    {
        /// <summary>
        /// The pieces one explosion reaches: those still to resolve their hit, and those the
        /// explosion destroyed.
        /// </summary>
        class ScheduledExplosion
        {
            public readonly HashSet<IPuzzlePiece> Pending;
            public readonly List<IPuzzlePiece> Exploded = new List<IPuzzlePiece>();

            public ScheduledExplosion(List<PuzzlePiece> pieces)
            {
                Pending = new HashSet<IPuzzlePiece>(pieces);
            }
        }

        LevelPlayService _levelPlayService;

        bool _roundRunning;
        int _tasksLeft;

        /// <summary>
        /// Hit ID 0 is what a HitInfo holds when no explosion scheduled it (a meteor boost hit), so
        /// IDs start at 1.
        /// </summary>
        int _nextHitID = 1;
        readonly Dictionary<int, ScheduledExplosion> _explosions = new Dictionary<int, ScheduledExplosion>();

        readonly bool _freezeJelliesWhenAsked;
        readonly List<IPuzzlePiece> _frozenPieces = new List<IPuzzlePiece>();

        public bool PlayerHasControl { get; private set; }

        public LevelPlayRoundAdministrator(LevelPlayService levelPlayService)
        {
            _levelPlayService = levelPlayService;
            PlayerHasControl = true;

            var gameConfig = ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>();
            JPDebug.Assert(gameConfig.HasValue, "LevelPlayRoundAdministrator: Missing GameConfig.");
            _freezeJelliesWhenAsked = gameConfig.Value.ResolvePopsWithFrozenJellies;
        }

        #region rounds

        /// <summary>
        /// A move starts with the given number of acting pieces. A move with nothing to play out
        /// ends at once.
        /// </summary>
        public void StartRound(int tasksToCarryOut, bool shouldTurnOffPhysics)
        {
            AddTasks(tasksToCarryOut, shouldTurnOffPhysics);
        }

        /// <summary>
        /// A cascade step adds its pops to the move it belongs to.
        /// </summary>
        public void ContinueRound(int tasksToCarryOut, bool shouldTurnOffPhysics)
        {
            AddTasks(tasksToCarryOut, shouldTurnOffPhysics);
        }

        /// <summary>
        /// One task is done, plus remainingHits hits that will never resolve because their piece
        /// died first.
        /// </summary>
        public void TryFinishRound(int remainingHits)
        {
            if (!_roundRunning)
            {
                return;
            }
            _tasksLeft -= 1 + remainingHits;
            if (_tasksLeft <= 0)
            {
                FinishRound();
            }
        }

        /// <summary>
        /// Keeps the player out while a cascade is pending between two rounds of one move.
        /// </summary>
        public void RevokePlayerControl()
        {
            PlayerHasControl = false;
        }

        void AddTasks(int tasks, bool shouldTurnOffPhysics)
        {
            _roundRunning = true;
            _tasksLeft += tasks;
            PlayerHasControl = false;

            if (shouldTurnOffPhysics && _freezeJelliesWhenAsked)
            {
                FreezePieces();
            }
            if (_tasksLeft <= 0)
            {
                FinishRound();
            }
        }

        /// <summary>
        /// Control returns before EndRound runs, so a cascade started there can revoke it again.
        /// </summary>
        void FinishRound()
        {
            _roundRunning = false;
            _tasksLeft = 0;
            _explosions.Clear();
            UnfreezePieces();
            PlayerHasControl = true;

            _levelPlayService.EndRound();
        }

        #endregion rounds

        #region explosions

        /// <summary>
        /// Every piece the explosion reaches is one more task of the round.
        /// </summary>
        public HitInfo ScheduleExplosion(List<PuzzlePiece> pieces)
        {
            var hit = new HitInfo { HitID = _nextHitID++, PiecesInExplosionCount = pieces.Count };
            if (_roundRunning && pieces.Count > 0)
            {
                _explosions[hit.HitID] = new ScheduledExplosion(pieces);
                _tasksLeft += pieces.Count;
            }
            return hit;
        }

        /// <summary>
        /// The piece has resolved its part of the explosion. A piece that was already dead when
        /// its hit was due is not counted as destroyed by it. Completed is returned once, when
        /// the last piece of the explosion resolves; an unknown hit or piece gives None.
        /// </summary>
        public ExplosionState UpdateScheduledExplosion(int hitID, IPuzzlePiece piece, bool pieceAlreadyDead)
        {
            ScheduledExplosion explosion;
            if (!_explosions.TryGetValue(hitID, out explosion) || !explosion.Pending.Remove(piece))
            {
                return ExplosionState.None;
            }
            if (!pieceAlreadyDead && !piece.IsAlive)
            {
                explosion.Exploded.Add(piece);
            }
            return explosion.Pending.Count > 0 ? ExplosionState.Ongoing : ExplosionState.Completed;
        }

        /// <summary>
        /// The pieces the explosion destroyed; null for an explosion this round does not know.
        /// </summary>
        public List<IPuzzlePiece> PiecesExplodedInExplosion(int hitID)
        {
            ScheduledExplosion explosion;
            return _explosions.TryGetValue(hitID, out explosion) ? explosion.Exploded : null;
        }

        #endregion explosions

        #region physics

        /// <summary>
        /// The pieces on the board stop where they are until the round is over.
        /// </summary>
        void FreezePieces()
        {
            if (!MonoSingletons.Has<PieceMonitor>())
            {
                return;
            }
            var monitor = MonoSingletons.Get<PieceMonitor>();
            var pieces = new List<IPuzzlePiece>(monitor.LivingJelliesOnBoard);
            pieces.AddRange(monitor.NonJellyPiecesOnBoard);

            foreach (var piece in pieces)
            {
                if (!piece.IsAlive || _frozenPieces.Contains(piece))
                {
                    continue;
                }
                piece.TrySetKinematic(true);
                var body = ((PuzzlePiece)piece).Rigidbody;
                if (body != null)
                {
                    body.velocity = Vector2.zero;
                }
                _frozenPieces.Add(piece);
            }
        }

        /// <summary>
        /// Pieces that died in the round stay as their collection left them; TrySetKinematic keeps
        /// fixed pieces kinematic.
        /// </summary>
        void UnfreezePieces()
        {
            foreach (var piece in _frozenPieces)
            {
                if (piece.IsAlive)
                {
                    piece.TrySetKinematic(false);
                }
            }
            _frozenPieces.Clear();
        }

        #endregion physics

        public void Reset()
        {
            _roundRunning = false;
            _tasksLeft = 0;
            _explosions.Clear();
            // The pieces have been despawned, so they are only forgotten here.
            _frozenPieces.Clear();
            PlayerHasControl = true;
        }

        public void Cleanup()
        {
            Reset();
            _levelPlayService = null;
        }
    }
}
