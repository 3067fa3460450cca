/*
 * A level objective configured from an ObjectiveConfig. Evaluate checks it against LevelPlayStats
 * and the current score and returns a bool, and OnUpdate reports status changes.
 */
using System;

namespace DorlaRia
{
    public interface IObjective
    {
        event Action<ObjectiveStatus> OnUpdate;

        void Configure(ObjectiveConfig config);

        ObjectiveType ObjectiveType { get; }
        ObjectiveConfigType ObjectiveConfigType { get; }

        ObjectiveStatus CurrentStatus { get; }

        bool Evaluate(LevelPlayStats stats, int currentScore);

        void Cleanup();

        bool CompareTo(ObjectiveConfigType type, string param);

        string GetText();

        PuzzlePieceConfig ObjectivePuzzlePieceConfig();
    }
}
