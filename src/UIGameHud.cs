/*
 * Runs the in-level HUD view. Show and Activate call Setup, which binds the score and move
 * counters, the chain reaction display, the objective rows and the boost HUD to the services, and
 * starts a level if none is playing. StartPlay either shows the objective banner, pausing the game
 * until a 3-second timeout or a tap hides it, or goes straight to the hide path. Hiding unpauses,
 * restores the pause and back buttons after a delay, then starts the tutorial or the drops. Flags
 * guard against setting up twice and against pushing the outcome badge twice.
 */
using System.Collections.Generic;
using DorlaRia;
using DorlaRia.API;
using UnityEngine;
using UnityEngine.UI;

namespace DorlaRia
{
    public class UIGameHud : AnimatedView
    {
        public List<UIObjectiveDisplay> UIObjectives;
        public UIScoreObjectiveDisplay ScoreCounter;
        public UIMoveObjectiveDisplay MoveCounter;
        public UIChainReactionDisplay ChainReactionDisplay;
        public UIBoostHud BoostHUD;
        public UILevelInfo LevelInfo;
        public UIGameTutorial GameTutorial;
        public UIExceptionReporter ExceptionReporter;
        public Button PauseButton;
        public UIIngameObjectiveBanner ObjectiveBanner;

        /// <summary>
        /// Stored in _scheduledCleanup whenever no banner timeout is pending.
        /// </summary>
        public const int NO_ACTION_SCHEDULED = -1;
        /// <summary>
        /// Delay after which the objective banner hides itself if not tapped.
        /// </summary>
        public const float OBJECTIVE_BANNER_DURATION_IN_SECS = 3f;
        /// <summary>
        /// True after Setup; Activate skips Setup while it is set, and Deactivate clears it.
        /// </summary>
        bool _setup;
        /// <summary>
        /// Set when the outcome badge is pushed. It blocks a second push and keeps the back button
        /// off after later moves. Setup resets it.
        /// </summary>
        bool _pushedOutcomeBadge;
        /// <summary>
        /// Set by OnPauseButton and reset on each Activate.
        /// </summary>
        bool _pushedPauseUI;
        int _scheduledCleanup = NO_ACTION_SCHEDULED;

        protected override void OnValidate()
        {
            base.OnValidate();
        }

        /// <summary>
        /// Unsubscribes from the services and clears every objective row when the view is
        /// destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            RemoveListeners();
            //Cleanup UI
            foreach (UIObjectiveDisplay objective in UIObjectives) {
                objective.Cleanup();
            }
        }

        /// <summary>
        /// Setup runs on every Show, rebuilding the HUD from the services' current state.
        /// </summary>
        public override void Show(object param, System.Action onShow)
        {
            base.Show(param, onShow);
            Setup();
            //This must be done in a editor-agnostic fashion. These must be reactivated on entering the UI or they won't show up in legacy mode.
            if (!ExceptionReporter.gameObject.activeSelf) {
                ExceptionReporter.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Registration with the meta tutorial service happens only on the inactive-to-active
        /// transition. The level info label is shown only when cheats are allowed.
        /// </summary>
        public override void Activate()
        {
            if (!IsActive) {
                IsActive = true;
                //make sure to attach early
                ServiceLocator.Get<IMetaTutorialService>().Register(this);
            }
            if (!_setup) {
                Setup();
            }
            _pushedPauseUI = false;
            LevelInfo.Setup(ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName);
            LevelInfo.gameObject.SetActive(JPEnvironment.Config.CanCheat);
            // Launch level in case non is running
            if (!ServiceLocator.Get<ILevelPlayService>().IsPlaying) {
                API.GamePlay.PlayLevel();
            }
        }

        /// <summary>
        /// Listeners are removed first because Setup runs from Show, Activate and the
        /// objectives-setup event, and adding again would stack handlers. The tutorial and all
        /// objective rows are hidden before MapObjectives configures the ones this level uses.
        /// Listeners are added last, after every display is initialised.
        /// </summary>
        public void Setup()
        {
            RemoveListeners();

            DisableTutorial();
            DisableObjectives();

            ScoreCounter.Init();
            MoveCounter.Init();
            InitChainReactionDisplay();
            MapObjectives();
            SetupBoostHUD();

            AddListeners();

            _pushedOutcomeBadge = false;
            _setup = true;
        }

        void InitChainReactionDisplay()
        {
            // Activated before Init so the display is active when it initialises and hides itself.
            if (!ChainReactionDisplay.gameObject.activeSelf) {
                ChainReactionDisplay.gameObject.SetActive(true); //make sure to enable the display for its initialization/hide
            }
            ChainReactionDisplay.Init();
        }

        void DisableTutorial()
        {
            GameTutorial.gameObject.SetActive(false);   //games starts either after the objective banner or the tutorial, which toggles this
        }

        /// <summary>
        /// With the banner, a pending timeout is cancelled and any old banner is removed without
        /// animation before a new one starts, so a repeated call restarts the 3-second timer.
        /// Without the banner, the hide path runs at once and starts the tutorial or the drops.
        /// </summary>
        public void StartPlay(bool showObjectiveBanner)
        {
            ServiceLocator.Get<IAudioService>().PlayMusic(AudioConfig.MUSIC_INGAME_SEA, 1f);

            //make sure to hide the Task Window if it is still visible, quickly
            if (showObjectiveBanner) {
                CancelObjectiveBannerTimeout();
                ObjectiveBanner.Cleanup(false);
                ShowObjectiveBanner();
            } else {
                HideObjectiveBanner(false);
            }
        }

        /// <summary>
        /// Pauses play and locks the pause button while the banner is up. The scheduler id is kept
        /// so a tap or a later StartPlay can cancel the automatic hide.
        /// </summary>
        void ShowObjectiveBanner()
        {
            ServiceLocator.Get<ILevelPlayService>().PauseGame();
            PauseButton.interactable = false;
            ObjectiveBanner.gameObject.SetActive(true);
            ObjectiveBanner.Setup();
            _scheduledCleanup = ServiceLocator.Get<IScheduler>().ScheduleAction(() => {
                        HideObjectiveBanner(animateObjectiveBanner: true);
                    }, OBJECTIVE_BANNER_DURATION_IN_SECS);
        }

        /// <summary>
        /// Safe to call repeatedly; the sentinel check makes later calls no-ops.
        /// </summary>
        void CancelObjectiveBannerTimeout()
        {
            if (_scheduledCleanup != NO_ACTION_SCHEDULED) {
                ServiceLocator.Get<IScheduler>().CancelAction(_scheduledCleanup);
                _scheduledCleanup = NO_ACTION_SCHEDULED;
            }
        }

        void HideObjectiveBanner(bool animateObjectiveBanner)
        {
            OnObjectiveBannerShown(animateObjectiveBanner);
        }

        public void OnWholeScreenButtonPressed()
        {
            OnObjectiveBannerShown(animateObjectiveBanner: true);
        }

        /// <summary>
        /// Reached from the timeout, a whole-screen tap, or StartPlay(false). Cancelling first
        /// stops a pending timeout from running this a second time. After 1 second the pause button
        /// returns, and the back button is enabled only when the banner was animated and no
        /// tutorial is active. Example: StartPlay(false) passes false, so the back button stays off
        /// until HandleTutorialFinished or a finished move enables it.
        /// </summary>
        public void OnObjectiveBannerShown(bool animateObjectiveBanner = true)
        {
            CancelObjectiveBannerTimeout();
            ServiceLocator.Get<ILevelPlayService>().UnPauseGame(0.5f);
            ServiceLocator.Get<IScheduler>().ScheduleAction(() => {
                        PauseButton.interactable = true;

                        //dont enable android button if tutorial is active
                        if (ServiceLocator.Get<ITutorialService>().IsActive) {
                            EnableAndroidBackButtonController(false);
                        } else {
                            EnableAndroidBackButtonController(animateObjectiveBanner);
                        }
                    }, 1f);
            ObjectiveBanner.Cleanup(animateObjectiveBanner);

            if (ServiceLocator.Get<ITutorialService>().IsActive) {

                GameTutorial.gameObject.SetActive(true);    //game starts with showing the first tutorial step. Tutorial waits till TaskWindow has closed
                ServiceLocator.Get<ITutorialService>().PlayLevel();
            } else {
                API.GamePlay.StartDrops();
            }

        }

        /// <summary>
        /// The boost HUD is shown and re-initialised on each Setup only while the Boosts feature is
        /// enabled; otherwise it is hidden and left uninitialised.
        /// </summary>
        void SetupBoostHUD()
        {
            bool boostsActivated = ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.Boosts);
            if (boostsActivated) {
                BoostHUD.gameObject.SetActive(true);
                BoostHUD.Init();
            } else {
                BoostHUD.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Clearing _setup makes the next Activate run a full Setup again.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            RemoveListeners();
            // A banner timeout left from the level before would start drops the new level has not configured.
            CancelObjectiveBannerTimeout();
            _setup = false;

            // Not enabled on EndGame scene
            if (MonoSingletons.Has<TouchController>()) {
                MonoSingletons.Get<TouchController>().IsActive = false;
            }
        }

        void AddListeners()
        {
            ServiceLocator.Get<IObjectivesService>().OnObjectivesSetup += HandleObjectivesSetup;
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted += HandlePlayerMoveStarted;
            ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished += HandlePlayerMoveFinished;
            // After setup, state changes can be registered
            ServiceLocator.Get<IObjectivesService>().OnLevelFinished += HandleLevelFinished;
            ServiceLocator.Get<ITutorialService>().OnTutorialFinished += HandleTutorialFinished;
        }

        /// <summary>
        /// Each service is checked on its own before unsubscribing from it.
        /// </summary>
        void RemoveListeners()
        {
            if (ServiceLocator.Has<IObjectivesService>()) {
                ServiceLocator.Get<IObjectivesService>().OnLevelFinished -= HandleLevelFinished;
            }

            if (ServiceLocator.Has<ILevelPlayService>()) {
                ServiceLocator.Get<IObjectivesService>().OnObjectivesSetup -= HandleObjectivesSetup;
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveStarted -= HandlePlayerMoveStarted;
                ServiceLocator.Get<ILevelPlayService>().OnPlayerMoveFinished -= HandlePlayerMoveFinished;
            }
            if (ServiceLocator.Has<ITutorialService>()) {
                ServiceLocator.Get<ITutorialService>().OnTutorialFinished -= HandleTutorialFinished;
            }
        }

        /// <summary>
        /// The stats argument is unused; the pause and back buttons stay off while a move plays
        /// out.
        /// </summary>
        protected void HandlePlayerMoveStarted(LevelPlayStats _)
        {
            PauseButton.interactable = false;
            EnableAndroidBackButtonController(false);
        }

        /// <summary>
        /// The back button comes back only when no tutorial is running and no outcome badge has
        /// been pushed.
        /// </summary>
        protected void HandlePlayerMoveFinished(LevelPlayStats _)
        {
            PauseButton.interactable = true;
            if (!ServiceLocator.Get<ITutorialService>().IsActive && !_pushedOutcomeBadge) {
                EnableAndroidBackButtonController(true);
            }
        }

        /// <summary>
        /// A new objectives setup triggers a full Setup so the rows and counters match the new
        /// objectives.
        /// </summary>
        void HandleObjectivesSetup()
        {
            Setup();
        }

        /// <summary>
        /// Nothing is pushed while API.LifeCycle.PlayingGameSceneOnly is true. A Pause state on top
        /// is popped first. The flag is set before the push so any repeat call is rejected.
        /// </summary>
        protected void HandleLevelFinished(LevelPlayOutcome outcome)
        {
            if (API.LifeCycle.PlayingGameSceneOnly) {
                return;
            }
            if (_pushedOutcomeBadge) {
                Debug.LogError("UIGameHud: Trying to double push OutcomeBadge view");
                return;
            }

            EnableAndroidBackButtonController(false);
            if (ServiceLocator.Get<ISceneLoadService>().IsTopState(SceneState.Pause)) {
                ServiceLocator.Get<ISceneLoadService>().Pop(false);
            }
            _pushedOutcomeBadge = true;
            ServiceLocator.Get<ISceneLoadService>().Push(SceneState.OutcomeBadge, outcome);
        }

        void HandleTutorialFinished()
        {
            EnableAndroidBackButtonController(true);
        }

        void DisableObjectives()
        {
            // disable all Objectives Views
            foreach (UIObjectiveDisplay objective in UIObjectives) {
                objective.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Example: objectives [Score, two others, Moves] fill rows 0 and 1 and leave the rest
        /// cleaned up. More non-score, non-move objectives than UIObjectives entries makes the
        /// indexer throw ArgumentOutOfRangeException.
        /// </summary>
        void MapObjectives()
        {
            // only map "ObjectivesNumber" objectives. "Score" and "Moves" are mapped separetely by name.
            List<IObjective> objectives = ServiceLocator.Get<IObjectivesService>().Objectives;

            //make sure they are cleaned up first
            foreach (UIObjectiveDisplay objective in UIObjectives) {
                objective.Cleanup();
            }

            int row = 0;

            foreach (IObjective objective in objectives) {
                if (!(objective is ScoreObjective) && !(objective is MovesObjective)) {
                    UIObjectiveDisplay objDisplay = UIObjectives[row];
                    objDisplay.ConfigureObjective(objective, true);
                    row++;
                }
            }
        }

        /// <summary>
        /// Records that the pause UI was opened and pushes the Pause scene state.
        /// </summary>
        public void OnPauseButton()
        {
            _pushedPauseUI = true;
            ServiceLocator.Get<IAudioService>().PlaySFX(AudioConfig.SFX_UI_BUTTON_QUIT);
            MSService.Push(SceneState.Pause, true);
        }

        public void UpdateMoveCounter(int moves, bool animated = true)
        {
            MoveCounter.UpdateText(moves, animated);
        }

        /// <summary>
        /// Does nothing unless a tutorial is active; otherwise it turns the back button off and
        /// restarts the tutorial flow on the in-level overlay.
        /// </summary>
        internal void ShowPlayerIsStuckTutorial()
        {
            if (ServiceLocator.Get<ITutorialService>().IsActive) {
                EnableAndroidBackButtonController(false);
                GameTutorial.gameObject.SetActive(true);
                ServiceLocator.Get<ITutorialService>().PlayLevel();
            }
        }

        /// <summary>
        /// Silently does nothing when no AndroidBackButtonController singleton exists.
        /// </summary>
        void EnableAndroidBackButtonController(bool value)
        {
            if (MonoSingletons.Has<AndroidBackButtonController>()) {
                MonoSingletons.Get<AndroidBackButtonController>().enabled = value;
            }
        }
    }
}
