using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// The hand of the in-level tutorial. For each step it plays the animation named by the step's
    /// pointer action; "wait" steps and steps without an action hide the hand.
    /// </summary>
    public class TutorialPointer : MonoBehaviour
    {
        public const string WAIT_ACTION = "wait";

        public GameObject Hand;
        public Animator Animator;

        /// <summary>
        /// Called when the tutorial overlay is enabled. Listeners are removed first, so repeated
        /// setups keep one subscription. The hand stays hidden until a step starts.
        /// </summary>
        public void Setup()
        {
            RemoveListeners();
            ITutorialService tutorialService = ServiceLocator.Get<ITutorialService>();
            tutorialService.OnTutorialStepStart += HandleOnTutorialStepStart;
            tutorialService.OnTutorialFinished += HandleOnTutorialFinished;
            Hand.SetActive(false);
        }

        void OnDisable()
        {
            RemoveListeners();
        }

        void RemoveListeners()
        {
            if (ServiceLocator.Has<ITutorialService>())
            {
                ServiceLocator.Get<ITutorialService>().OnTutorialStepStart -= HandleOnTutorialStepStart;
                ServiceLocator.Get<ITutorialService>().OnTutorialFinished -= HandleOnTutorialFinished;
            }
        }

        void HandleOnTutorialStepStart(TutorialStep step)
        {
            bool showHand = step != null && !string.IsNullOrEmpty(step.PointerAction) && step.PointerAction != WAIT_ACTION;
            Hand.SetActive(showHand);
            if (showHand)
            {
                Animator.SetTrigger(step.PointerAction);
            }
        }

        void HandleOnTutorialFinished()
        {
            Hand.SetActive(false);
        }
    }
}
