/*
 * Shows one level objective as an icon plus either a number or a checkmark, and also runs in edit
 * mode. ConfigureObjective stores the objective and sets the icon and current status. When asked
 * to keep the display updated, it subscribes to the objectives service for the objective's
 * concrete type and attaches a fresh UIRegistering component carrying the objective. Each update
 * plays a sound while a level is playing and then redraws the status. OnDestroy removes the
 * subscription if the service still exists.
 */
using UnityEngine;
using UnityEngine.UI;
using Promises;
using System;
using TMPro;

namespace DorlaRia
{
	[ExecuteInEditMode]
    public class UIObjectiveDisplay : MonoBehaviour
    {
        public Image Icon;
        public TextMeshProUGUI Text;
        public Image CheckmarkIcon;

        /// <summary>
        /// Holds the last amount seen, which each update is compared against to detect progress. It
        /// starts at 0 and is not reset when a new objective is configured.
        /// </summary>
        private int _lastAmount;
        
        /// <summary>
        /// Set on the first completed update, so the completion sound plays once per configuration.
        /// </summary>
        private bool _completed;
		private IObjective _objective;
		/// <summary>
		/// Remembers the typed unregister call, because T is only known inside SetupListener.
		/// </summary>
		private Action _unregisterListener;

		void OnValidate ()
        {
		}

		internal void ConfigureObjective (IObjective objective, bool keepUpdated = true)
		{
			_objective = objective;
			_completed = false;

			SetupVisuals ();
			UpdateStatus (_objective.CurrentStatus);

            if (keepUpdated)
            {
                SetupObjectiveTypeListener();

                var uiReg = gameObject.GetComponent<UIRegistering>();
                if (uiReg != null) //first destroying dynamic registering component to get clean one
                {
                    // DestroyImmediate removes the old component at once, before the replacement
                    // is added in the same call.
                    DestroyImmediate(uiReg);
                }
                uiReg = gameObject.AddComponent<UIRegistering>();
                uiReg.objectiveType = _objective.ObjectiveConfigType;
                SetUIRegisteringParam(uiReg);
            }

            gameObject.SetActive(true);
		}

        private void SetUIRegisteringParam(UIRegistering uiReg)
        {
            uiReg.param = _objective;
        }

        private void SetupObjectiveTypeListener()
        {
            // Only these five objective types get live updates. Any other type is drawn once and
            // never refreshed by the service.
            if (_objective is CollectColourObjective) {
                SetupListener<CollectColourObjective> ();
            } else if (_objective is CollectModifierObjective) {
                SetupListener<CollectModifierObjective> ();
            } else if (_objective is CollectTypeObjective) {
                SetupListener<CollectTypeObjective> ();
            } else if (_objective is DontCollectModifierObjective) {
                SetupListener<DontCollectModifierObjective> ();
            } else if (_objective is CollectBrushObjective) {
                SetupListener<CollectBrushObjective> ();
            }
        }

        void SetupListener<T>() where T : IObjective
        {
			// HACK: Unregister first to avoid complains about multiple oberservers for
			// the same measurement on the objective.
			// An observer is added once we configure the objective, when the popup closes.
			// If we don't unregister lets see the following:
			// click on content card: objective configured and popup opened (one observer excepted for objective measurement)
			// click on content card: new objetive configured and popup opened (two observers exceptec for same objective measurment)
			ServiceLocator.Get<IObjectivesService> ().UnregisterForUpdates<T> (OnObjectiveUpdate);
			ServiceLocator.Get<IObjectivesService> ().RegisterForUpdates<T> (OnObjectiveUpdate, _objective.CurrentStatus.Param);
			_unregisterListener = () => ServiceLocator.Get<IObjectivesService> ().UnregisterForUpdates<T> (OnObjectiveUpdate);
        }

		public void Cleanup () {}

		void OnDestroy ()
		{
			// The services may be gone by OnDestroy when the game reloads.
			if (_unregisterListener != null && ServiceLocator.Has<IObjectivesService> ()) {
				_unregisterListener ();
				_unregisterListener = null;
			}
		}

		void SetupVisuals ()
		{
			string iconPath = ResourceLocator.GetObjectiveIconFor(_objective);
			if (!string.IsNullOrEmpty (iconPath)) {
				Icon.sprite = Resources.Load<Sprite> (iconPath);
			}
		}

		void OnObjectiveUpdate (ObjectiveStatus status)
		{
			// Example: target 10 with updates of amount 3, then 10 completed. The first update
			// plays the collected sound, the second the completion sound, and later updates play
			// nothing; sounds play only while a level is playing.
			if (!_completed && status.IsCompleted) {
				_completed = true;
                if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
                {
                    // Win objectives and all other objectives use separate completion and
                    // collection sounds.
                    if (_objective.ObjectiveType == ObjectiveType.WinObjective)
                    {
                        ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_OBJ_COMPLETE);
                    }
                    else
                    {
                        ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_OBJ_COMPLETE_LOSE);
                    }
                }

				_lastAmount = status.CurrentAmount;
            }
            else if (_lastAmount != status.CurrentAmount && !_completed)
            {
                if (ServiceLocator.Get<ILevelPlayService>().IsPlaying)
                {
                    string sfx = (_objective.ObjectiveType == ObjectiveType.WinObjective) ? AudioConfig.SFX_OBJ_COLLECTED : AudioConfig.SFX_OBJ_COLLECTED_LOSE;
                    ServiceLocator.Get<IAudioService>().PlaySFX(sfx);
                }

                _lastAmount = status.CurrentAmount;
            }

			// The display is redrawn on every update, even when no sound plays.
			UpdateStatus (status);
		}

		void UpdateStatus (ObjectiveStatus status)
		{
			if (_objective.ObjectiveConfigType == ObjectiveConfigType.ClearType) {
				UpdateStatusClearObjective (status);
			} else {
				UpdateStatusOtherObjectives (status);
			}
		}

		void UpdateStatusClearObjective (ObjectiveStatus status)
		{
			CheckmarkIcon.enabled = status.IsCompleted;
			Text.enabled = !status.IsCompleted;

            // Clear objectives show the target amount, not progress.
            Text.text = status.TargetAmount.ToString();
		}

		void UpdateStatusOtherObjectives (ObjectiveStatus status)
		{
			CheckmarkIcon.enabled = status.IsCompleted;
			Text.enabled = !status.IsCompleted;
            // Example: target 10 and current 3 show 7.
            int remaining = status.TargetAmount - status.CurrentAmount;
            
            Text.text = System.Convert.ToString(remaining);
        }
	}
}
