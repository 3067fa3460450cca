/*
 * Runs the objective banner shown at level start. Setup reads the objectives, the move limit and
 * the score tier multiplier, fills the objectives panel and texts, enables the whole-screen tap
 * button and triggers the Enter animation. Cleanup disables the button, plays the slide-out sound,
 * hides the banner either through the Exit animation or at once, and clears the objective
 * displays. UIGameHud calls Setup when showing the banner and Cleanup when hiding or replacing it.
 */
using DG.Tweening;
using DorlaRia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIIngameObjectiveBanner : MonoBehaviour
    {
        public Image NarrativeImage;
        public Image GlowImage;

        public PregameObjectivesPanel UIObjectives;
        public TextMeshProUGUI MovesText;
        public Button WholeScreenButton;
        public TextMeshProUGUI TierMultiplierText;

        Animator _myAnimator;
        public Animator MyAnimator {
            get {
                if (_myAnimator == null) {
                    _myAnimator = GetComponent<Animator>();
                }
                return _myAnimator;
            }
        }

        void OnValidate()
        {
        }

        void Awake()
        {
            WholeScreenButton.gameObject.SetActive(false);
        }

        public void Setup()
        {
            IObjectivesService objectivesService = ServiceLocator.Get<IObjectivesService>();
            var objectives = objectivesService.Objectives;
            Option<int> moves = objectivesService.MoveLimit;

            int tierMultiplier = ServiceLocator.Get<IScoreService>().TierMultiplier;

            ToggleButton(state: true);

            // The objective displays are placed on the "TutorialVFX" sorting layer.
            UIObjectives.Setup(objectives, SortingLayer.NameToID("TutorialVFX"));
            SetupMovesText(moves);
            SetupTierMultiplierText(tierMultiplier);

            gameObject.SetActive(true);
            MyAnimator.SetTrigger("Enter");
        }

        void ToggleButton(bool state)
        {
            WholeScreenButton.gameObject.SetActive(state);
        }

        /// <summary>
        /// With no move limit the moves text is left empty.
        /// </summary>
        void SetupMovesText(Option<int> moves)
        {
            if (moves.HasValue) {
                MovesText.text = JPLocalization.UiIngameObjectiveMovesWithValue(moves.Value.ToString());
            } else {
                MovesText.text = string.Empty;
            }
        }

        /// <summary>
        /// A multiplier of 1 or below hides the glow and text; 2, for example, shows both with the
        /// value "2".
        /// </summary>
        void SetupTierMultiplierText(int multiplier)
        {
            bool isMultiplierActive = multiplier > 1;
            GlowImage.gameObject.SetActive(isMultiplierActive);
            TierMultiplierText.gameObject.SetActive(isMultiplierActive);

            if (isMultiplierActive) {
                TierMultiplierText.text = JPLocalization.UiIngameScoreMultiplierWithMultiplier(multiplier.ToString());
            }
        }

        /// <summary>
        /// The slide-out sound plays in both modes. With animate false the object is deactivated at
        /// once; with true it stays active and only the Exit trigger is set.
        /// </summary>
        public void Cleanup(bool animate = true)
        {
            ToggleButton(state: false);

            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_POPUP_SLIDE_OUT);

            if (animate) {
                MyAnimator.SetTrigger("Exit");
            } else {
                gameObject.SetActive(false);
            }

            UIObjectives.CleanupObjectiveDisplays();
        }
    }
}
