/*
 * One scheduled action that the scheduler counts down by elapsed time; recurring actions restart
 * from their original delay each time they fire. TickAndCheckIfReady subtracts the time and
 * reports readiness, and Cancel only runs the optional OnCancel callback. Example: with a delay of
 * 0.1 and ticks of 0.06, the second tick leaves -0.02 and reports ready; a recurring action
 * restarts at 0.1 and drops the overshoot.
 */
using System;

namespace DorlaRia
{
    public class ScheduledAction
    {
        public readonly int ID;
        public readonly Action Action;
        public readonly Action OnCancel;
        public readonly bool Recurring;
        public float TimeLeft;
        public bool Executed;

        /// <summary>
        /// Kept so that a recurring action can reset TimeLeft after each firing.
        /// </summary>
        private readonly float _originalTimeLeft;

        public ScheduledAction(Action action, float timeLeft, bool recurring, Action onCancel = null)
        {
            ID = MiscUtils.GetNextUID();
            Action = action;
            OnCancel = onCancel;
            Recurring = recurring;
            TimeLeft = timeLeft;
            _originalTimeLeft = TimeLeft;
        }

        public bool TickAndCheckIfReady(float deltaTime)
        {
            TimeLeft -= deltaTime;

            // A one-shot action keeps reporting ready on every later tick, because TimeLeft only
            // keeps falling.
            bool ready = (TimeLeft <= 0);
            if(Recurring)
            {
                if(ready)
                {
                    TimeLeft = _originalTimeLeft;
                }
            }

            return ready;
        }

        public void Cancel()
        {
            if(OnCancel != null)
            {
                OnCancel();
            }
        }
    }
}
