using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// The counters of one level attempt. LevelPlayModel updates them; the HUD, the objectives,
    /// the score, tracking and the stuck tutorials read them. A new attempt gets a new instance.
    /// </summary>
    public class LevelPlayStats
    {
        public int MovesStarted { get; internal set; }
        public int MovesFinished { get; internal set; }

        public int MatchCount { get; internal set; }
        public int PopCount { get; internal set; }
        public int ChainReactionCount { get; internal set; }
        public int MostCascadesInSingleMove { get; internal set; }
        public int JellySizeHighest { get; internal set; }
        public int TerminalJelliesCount { get; internal set; }

        /// <summary>
        /// Pieces merged so far; LevelPlayService hands in its running merge count.
        /// </summary>
        public int MergeCount { get; internal set; }

        /// <summary>
        /// Most pieces one explosion reached, and most pieces one explosion destroyed.
        /// </summary>
        public int MostPiecesHitInExplosion { get; internal set; }
        public int MostPiecesCollectedInExplosion { get; internal set; }

        /// <summary>
        /// Matches of exactly three jellies in a row, and moves in a row without a pop. Both feed
        /// the "player is stuck" tutorials, which reset them once shown.
        /// </summary>
        public int ThreeJelliesMatches { get; internal set; }
        public int NoPopJelliesMoves { get; internal set; }

        public Dictionary<BoostType, int> BoostsUsed { get; private set; }

        internal readonly Dictionary<PuzzlePieceColor, int> MatchCountByColor = new Dictionary<PuzzlePieceColor, int>();
        internal readonly Dictionary<PuzzlePieceColor, int> PopCountByColor = new Dictionary<PuzzlePieceColor, int>();

        internal readonly Dictionary<PuzzlePieceColor, int> CollectedByColor = new Dictionary<PuzzlePieceColor, int>();
        internal readonly Dictionary<PuzzlePieceType, int> CollectedByType = new Dictionary<PuzzlePieceType, int>();
        internal readonly Dictionary<ModifierType, int> CollectedByModifier = new Dictionary<ModifierType, int>();
        internal readonly Dictionary<string, int> CollectedByBrush = new Dictionary<string, int>();

        public LevelPlayStats()
        {
            BoostsUsed = new Dictionary<BoostType, int>();
        }

        public int GetMatchCount(PuzzlePieceColor color)
        {
            return GetCount(MatchCountByColor, color);
        }

        public int GetPopCount(PuzzlePieceColor color)
        {
            return GetCount(PopCountByColor, color);
        }

        /// <summary>
        /// Jellies of this colour collected in any way: matched, popped, hit or merged into another.
        /// </summary>
        public int GetCollectedCount(PuzzlePieceColor color)
        {
            return GetCount(CollectedByColor, color);
        }

        public int GetCollectedCount(PuzzlePieceType type)
        {
            return GetCount(CollectedByType, type);
        }

        /// <summary>
        /// Modifiers of this type collected with their piece or lost in a merge.
        /// </summary>
        public int GetCollectedCount(ModifierType type)
        {
            return GetCount(CollectedByModifier, type);
        }

        public int GetCollectedCount(string brushName)
        {
            return string.IsNullOrEmpty(brushName) ? 0 : GetCount(CollectedByBrush, brushName);
        }

        internal static void Increase<T>(Dictionary<T, int> counts, T key, int amount)
        {
            int count;
            counts.TryGetValue(key, out count);
            counts[key] = count + amount;
        }

        static int GetCount<T>(Dictionary<T, int> counts, T key)
        {
            int count;
            counts.TryGetValue(key, out count);
            return count;
        }
    }
}
