using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// The state of the board for the level being played: the touched, highlighted and
    /// show-hitpoint pieces, the neighbour search over the pieces on the board and the level's
    /// stats. LevelPlayService creates a fresh model for every prepared level.
    /// </summary>
    public class LevelPlayModel
    {
        /// <summary>
        /// A match of this many jellies counts towards the "always matching three" stuck tutorial.
        /// </summary>
        public const int THREE_JELLIES = 3;

        public LevelPlayStats Stats { get; private set; }

        /// <summary>
        /// Touched pieces in touch order; the first one anchors the group.
        /// </summary>
        public List<IPuzzlePiece> TouchedPieces { get; private set; }
        public List<IPuzzlePiece> HighlightedPieces { get; private set; }
        public List<IPuzzlePiece> ShowHpPieces { get; private set; }

        public LevelPlayModel()
        {
            Stats = new LevelPlayStats();
            TouchedPieces = new List<IPuzzlePiece>();
            HighlightedPieces = new List<IPuzzlePiece>();
            ShowHpPieces = new List<IPuzzlePiece>();
        }

        #region touch state

        public bool AnyPieceWasTouched
        {
            get { return TouchedPieces.Count > 0; }
        }

        public bool IsKeyTouched
        {
            get
            {
                foreach (var piece in TouchedPieces)
                {
                    if (piece.HasModifier(ModifierType.Key))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Sum of the touched sizes: touching sizes 1, 2 and 2 gives 5.
        /// </summary>
        public int TotalTouchedJellySize
        {
            get
            {
                int total = 0;
                foreach (var piece in TouchedPieces)
                {
                    total += piece.Size;
                }
                return total;
            }
        }

        #endregion touch state

        #region neighbours

        /// <summary>
        /// The living pieces on the board whose edge lies within radius of the piece's centre,
        /// nearest first, that pass predicate(piece, neighbour). The piece itself is not excluded;
        /// the predicate decides.
        /// </summary>
        public List<PuzzlePiece> GetNeighbours(IPuzzlePiece piece, float radius, Func<IPuzzlePiece, IPuzzlePiece, bool> predicate)
        {
            return GetNeighbours(piece, piece.CachedTransform.position, radius, predicate);
        }

        /// <summary>
        /// As above, around a position; piece may be null (a boost resolved around a spot).
        /// </summary>
        public List<PuzzlePiece> GetNeighbours(IPuzzlePiece piece, Vector3 position, float radius, Func<IPuzzlePiece, IPuzzlePiece, bool> predicate)
        {
            var neighbours = new List<PuzzlePiece>();
            var distances = new Dictionary<PuzzlePiece, float>();

            foreach (var candidate in PiecesOnBoard())
            {
                float edgeDistance = FlatDistance(position, candidate.CachedTransform.position) - candidate.Radius;
                if (edgeDistance <= radius && predicate(piece, candidate))
                {
                    var neighbour = (PuzzlePiece)candidate;
                    neighbours.Add(neighbour);
                    distances[neighbour] = edgeDistance;
                }
            }

            // Nearest first, so explosions and boosts reach the pieces in a predictable order.
            neighbours.Sort((a, b) => distances[a].CompareTo(distances[b]));
            return neighbours;
        }

        /// <summary>
        /// The group reachable from start: each piece reaches the neighbours within radius(piece)
        /// that pass predicate(piece, neighbour). Start comes first, then the others in the order
        /// they are reached.
        /// </summary>
        public List<IPuzzlePiece> ConnectPieces(IPuzzlePiece start, Func<IPuzzlePiece, float> radius, Func<IPuzzlePiece, IPuzzlePiece, bool> predicate)
        {
            return ConnectPiecesList(new List<IPuzzlePiece> { start }, radius, predicate);
        }

        /// <summary>
        /// As ConnectPieces, starting from every piece of the list at once.
        /// </summary>
        public List<IPuzzlePiece> ConnectPiecesList(List<IPuzzlePiece> pieces, Func<IPuzzlePiece, float> radius, Func<IPuzzlePiece, IPuzzlePiece, bool> predicate)
        {
            var connected = new List<IPuzzlePiece>();
            var reached = new HashSet<IPuzzlePiece>();

            foreach (var piece in pieces)
            {
                if (reached.Add(piece))
                {
                    connected.Add(piece);
                }
            }

            // The list grows while it is walked, so it is a breadth-first flood.
            for (int i = 0; i < connected.Count; i++)
            {
                var current = connected[i];
                foreach (var neighbour in GetNeighbours(current, radius(current), predicate))
                {
                    if (reached.Add(neighbour))
                    {
                        connected.Add(neighbour);
                    }
                }
            }
            return connected;
        }

        IEnumerable<IPuzzlePiece> PiecesOnBoard()
        {
            var monitor = MonoSingletons.Get<PieceMonitor>();
            foreach (var jelly in monitor.LivingJelliesOnBoard)
            {
                yield return jelly;
            }
            foreach (var piece in monitor.NonJellyPiecesOnBoard)
            {
                if (piece.IsAlive)
                {
                    yield return piece;
                }
            }
        }

        static float FlatDistance(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(new Vector3(a.x, a.y, 0f), new Vector3(b.x, b.y, 0f));
        }

        #endregion neighbours

        #region rounds

        public int MovesStarted
        {
            get { return Stats.MovesStarted; }
            set { Stats.MovesStarted = value; }
        }

        public int MovesFinished
        {
            get { return Stats.MovesFinished; }
            set { Stats.MovesFinished = value; }
        }

        /// <summary>
        /// A move starts. It counts as a move without a pop until a pop happens in it.
        /// </summary>
        public void StartRound()
        {
            Stats.MovesStarted += 1;
            Stats.NoPopJelliesMoves += 1;
        }

        /// <summary>
        /// Clears the touch state and starts the stats over.
        /// </summary>
        public void Reset()
        {
            TouchedPieces.Clear();
            HighlightedPieces.Clear();
            ShowHpPieces.Clear();
            Stats = new LevelPlayStats();
        }

        #endregion rounds

        #region collecting

        /// <summary>
        /// Counts the piece by colour (jellies), type and brush, and counts its modifiers.
        /// </summary>
        public void CollectPiece(IPuzzlePiece piece)
        {
            var state = piece.PersistentState;
            if (piece.HasModifier(ModifierType.Jelly))
            {
                LevelPlayStats.Increase(Stats.CollectedByColor, state.Color, 1);
            }
            LevelPlayStats.Increase(Stats.CollectedByType, state.Type, 1);
            if (!string.IsNullOrEmpty(state.BrushName))
            {
                LevelPlayStats.Increase(Stats.CollectedByBrush, state.BrushName, 1);
            }
            CollectModifiers(piece.Modifiers);
        }

        /// <summary>
        /// Counts modifiers by type. The enumeration is read at once, since a merger removes its
        /// lost-on-merge modifiers right after handing them in.
        /// </summary>
        public void CollectModifiers(IEnumerable<IModifier> modifiers)
        {
            foreach (var modifier in modifiers)
            {
                LevelPlayStats.Increase(Stats.CollectedByModifier, modifier.Type, 1);
            }
        }

        #endregion collecting

        #region stat updates

        public void UpdateMatchCount(List<IPuzzlePiece> matchedPieces)
        {
            if (matchedPieces.Count < 1)
            {
                return;
            }
            Stats.MatchCount += 1;
            LevelPlayStats.Increase(Stats.MatchCountByColor, matchedPieces[0].PersistentState.Color, 1);
            // Only uninterrupted matches of three count as "stuck".
            Stats.ThreeJelliesMatches = (matchedPieces.Count == THREE_JELLIES) ? Stats.ThreeJelliesMatches + 1 : 0;
        }

        public void UpdatePopCount(PuzzlePieceColor color)
        {
            Stats.PopCount += 1;
            LevelPlayStats.Increase(Stats.PopCountByColor, color, 1);
            Stats.NoPopJelliesMoves = 0;
        }

        public void IncreaseChainReactionCount(int amount)
        {
            Stats.ChainReactionCount += amount;
        }

        public void UpdateCascadeCount(int cascadeStep)
        {
            Stats.MostCascadesInSingleMove = Mathf.Max(Stats.MostCascadesInSingleMove, cascadeStep);
        }

        public void UpdateExplodeHitCount(int count)
        {
            Stats.MostPiecesHitInExplosion = Mathf.Max(Stats.MostPiecesHitInExplosion, count);
        }

        public void UpdateExplodeCollectCount(int count)
        {
            Stats.MostPiecesCollectedInExplosion = Mathf.Max(Stats.MostPiecesCollectedInExplosion, count);
        }

        public void UpdateJellySizeHighest(int size)
        {
            Stats.JellySizeHighest = Mathf.Max(Stats.JellySizeHighest, size);
        }

        public void UpdateMergeCount(int count)
        {
            Stats.MergeCount = Mathf.Max(Stats.MergeCount, count);
        }

        /// <summary>
        /// A merge whose sizes add up to the maximum makes a new terminal jelly, unless its biggest
        /// jelly (terminalCount) was terminal already.
        /// </summary>
        public void TryUpdateTerminalCount(int terminalCount, int combinedSize, int maxMergeSize)
        {
            if (combinedSize >= maxMergeSize && terminalCount < maxMergeSize)
            {
                Stats.TerminalJelliesCount += 1;
            }
        }

        public void BoostWasUsed(Boost boost)
        {
            LevelPlayStats.Increase(Stats.BoostsUsed, boost.Config.type, 1);
        }

        public void ResetTutorialMatchStuckCount()
        {
            Stats.ThreeJelliesMatches = 0;
        }

        public void ResetTutorialPopStuckCount()
        {
            Stats.NoPopJelliesMoves = 0;
        }

        #endregion stat updates
    }
}
