/*
 * Schedules an action after a time and returns an int id that CancelAction accepts. Update takes
 * deltaTime, and recurring defaults to false.
 */
using System;

namespace DorlaRia
{
    public interface IScheduler : IService
    {
        event Action OnCleanup;
        void Update(float deltaTime);

        bool IsStarted { get; }

        int ScheduleAction(Action action, float timeLeft, bool recurring = false, Action onCancel = null);

        void CancelAllActions();
        void CancelAction(int ID);
        AsyncActionGroup CreateAsyncActionGroup();
    }
}
