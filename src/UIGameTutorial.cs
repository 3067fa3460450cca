/*
 * Shows the in-level tutorial overlay. Enabling the object subscribes to the tutorial and level
 * play services and shows the pointer, and disabling it undoes both. Each step start places the
 * text box, fills the localized text and an optional icon, and for "wait" steps pauses play until
 * a timer reveals a checkmark and a whole-screen button. A tap unpauses and advances the step
 * after a short delay. A move start or the tutorial's end hides the overlay.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIGameTutorial : MonoBehaviour
    {
        public RectTransform Overlay;
        public RectTransform TextBox;
        public RectTransform Container;
        public Image Icon;

        public TextMeshProUGUI DescriptionText;
        public GameObject Checkmark;

        public Button WholeScreenButton;

        public TutorialPointer Pointer;

        void OnValidate()
        {
        }

        void Awake()
        {
            // Hides the overlay, the button and the pointer before any step arrives.
            ToggleState(false);
            Pointer.gameObject.SetActive(false);
        }

        private void ToggleState(bool state)
        {
            Overlay.gameObject.SetActive(state);
            WholeScreenButton.gameObject.SetActive(state);
        }

        void AddListeners()
        {
            ServiceLocator.Get<ITutorialService>().OnTutorialStepStart += HandleOnTutorialStepStart;
            ServiceLocator.Get<ITutorialService>().OnTutorialFinished += HandleOnTutorialFinished;
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted += HandlePlayerMoveStarted;
        }

        void RemoveListeners()
        {
            if (ServiceLocator.Has<ITutorialService>()) {
                ServiceLocator.Get<ITutorialService>().OnTutorialStepStart -= HandleOnTutorialStepStart;
                ServiceLocator.Get<ITutorialService>().OnTutorialFinished -= HandleOnTutorialFinished;
            }
            if (ServiceLocator.Has<ILevelPlayService>()) {
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted -= HandlePlayerMoveStarted;
            }
        }

        void HandlePlayerMoveStarted(LevelPlayStats _)
        {
            ToggleState(false);
        }

        /// <summary>
        /// Subscribes and shows the pointer only when a tutorial service is returned.
        /// </summary>
        void OnEnable()
        {
            ITutorialService tutorialService = ServiceLocator.Get<ITutorialService>();
            if (tutorialService != null) {
                AddListeners();
                Pointer.gameObject.SetActive(true);
                Pointer.Setup();
            }
        }

        void OnDisable()
        {
            RemoveListeners();
            // The Pointer may already be destroyed when the object is disabled during teardown;
            // Unity's null check covers that case.
            if (Pointer != null && Pointer.gameObject != null) {
                Pointer.gameObject.SetActive(false);
            }
        }

        void HandleOnTutorialStepStart(TutorialStep step)
        {
            // A null step is ignored and leaves the overlay as it was.
            if (step != null) {
                Overlay.gameObject.SetActive(true);

                SetTextBox(step);
                SetupWholeScreenButton(step);
            }
        }

        /// <summary>
        /// The button and checkmark are hidden on every step start; only "wait" steps bring them
        /// back, so other steps leave no tap target.
        /// </summary>
        void SetupWholeScreenButton(TutorialStep step)
        {
            WholeScreenButton.gameObject.SetActive(false);
            Checkmark.gameObject.SetActive(false);
            
            if (step.PointerAction == "wait") {
                HandleWaitStep(step);
            }
        }

        /// <summary>
        /// Example: a Timer of 2 pauses play at once, and 2 seconds later the checkmark and
        /// whole-screen button appear.
        /// </summary>
        private void HandleWaitStep(TutorialStep step)
        {
            ServiceLocator.Get<ILevelPlayService>().PauseGame();
            ServiceLocator.Get<IScheduler>().ScheduleAction(() => {
                            Checkmark.gameObject.SetActive(true);
                            WholeScreenButton.gameObject.SetActive(true);
                        }, step.Timer);
        }

        /// <summary>
        /// The button is hidden at once so repeated taps cannot schedule several step increments;
        /// 0.2 seconds later play resumes and the step advances.
        /// </summary>
        public void OnWholeScreenTap()
        {
            WholeScreenButton.gameObject.SetActive(false);
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
            
            ServiceLocator.Get<IScheduler>().ScheduleAction(() => {
                            ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0.0f);
                            ServiceLocator.Get<ITutorialService>().IncrementTutorialStep();
                        }, 0.2f);
        }

        void HandleOnTutorialFinished()
        {
            ToggleState(false);
        }

        /// <summary>
        /// PositionY counts from the top: 0.25 gives anchor y 0.75. Setting min and max to the same
        /// y pins the container at that height and leaves its x anchors unchanged.
        /// </summary>
        void SetTextBox(TutorialStep step)
        {
            //anchor as we only need the y value for positioning the whole d-bubble
            Container.anchorMax = new Vector2(Container.anchorMax.x, 1f - step.PositionY);
            Container.anchorMin = new Vector2(Container.anchorMin.x, 1f - step.PositionY);

            // An empty or missing key yields empty text instead of a localization lookup.
            string descriptionText = !string.IsNullOrEmpty(step.DescriptionTextKey)
                ? JPLocalization.GetContent(step.DescriptionTextKey)
                : string.Empty;

            SetupIllustration(step.ImageName);

            DescriptionText.text = descriptionText;
        }

        void SetupIllustration(string imageName)
        {
            //Go through both in case there is a previous step with another image to fix icon size
            if (string.IsNullOrEmpty(imageName)) {
                Icon.gameObject.SetActive(false);
                return;
            }

            Icon.sprite = ResourceLocator.GetSpriteForName(imageName);
            // The icon stays hidden when no sprite is found for the name.
            Icon.gameObject.SetActive(Icon.sprite != null);
        }
    }
}
