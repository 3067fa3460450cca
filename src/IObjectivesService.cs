/*
 * Contract for a level's objectives. They are set up from configs in PrepareLevel, summed up as a
 * LevelPlayOutcome, and ended or continued with extra moves. Callers subscribe per objective type
 * T through RegisterForUpdates, which returns an Option of a status list. MoveLimit is an Option,
 * so a level may have no move limit.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    public interface IObjectivesService : IService
    {
        event Action OnObjectivesSetup;

        event Action<LevelPlayOutcome> OnLevelFinished;
        event Action<LevelPlayOutcome> OnObjectivesChanged;

        UIObjectiveLocatorHelper ObjectiveLocatorHelper { get; }

        Option<int> MoveLimit { get; }

        List<IObjective> Objectives { get; }
        LevelPlayOutcome CurrentObjectiveStatus { get; }

        void PrepareLevel(String levelName, ObjectiveConfig[] objConfigs);
        void EndLevel();
        void ContinueLevel();
        void Reset(LevelPlayStats currentLevelStats);

        Option<List<ObjectiveStatus>> RegisterForUpdates<T>(Action<ObjectiveStatus> callback) where T : IObjective;
        /// <summary>
        /// This overload adds a param object to pick among objectives of the same type T.
        /// </summary>
        Option<List<ObjectiveStatus>> RegisterForUpdates<T>(Action<ObjectiveStatus> callback, System.Object param) where T: IObjective;

        Option<List<ObjectiveStatus>> UnregisterForUpdates<T>(Action<ObjectiveStatus> callback) where T: IObjective;
        void AddMoreMoves(int count);

        bool IsCurrentObjective(ObjectiveConfigType objectiveType, string param);
        IObjective GetCurrentObjective(ObjectiveConfigType objectiveType, string param);
        float OverallProgress();

        /// <summary>
        /// Cheat methods force a loss or a win.
        /// </summary>
        void CheatLoseLevel();
        void CheatWinLevel();
    }
}
