/*
 * Shows merge feedback while the player chains touched pieces: a counter near the finger, plus a
 * predicted-size silhouette with particles over the last touched piece. Touch changes arrive
 * through PuzzlePiece's static event, subscribed in OnEnable, and each one recounts the touched
 * pieces and their summed size from the level model. The merge-start listener is attached only by
 * Reset, so Reset must run before merges are seen. Update keeps the silhouette and particles on
 * _moveTarget. When a merge starts, the silhouette fades out over the merge time plus 1.5 s, and
 * the tween's kill callback clears _handlingMergeTween and re-arms the scale animation for the
 * next prediction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PathologicalGames;

namespace DorlaRia
{
    public class UIMergeCounter : MonoBehaviour
    {
        public const float STEP_DURATION = 0.5f;
        public const float EXTRA_FADEOUT_DURATION = 1.5f;
        public const float FONT_OFFSET_Y = 1.0f;
        public const float FONT_SIZE_INCREASE = 0.05f;

        public Image MergePredictionImage;
        public GameObject MergePredictionParticles;

        public TextMeshProUGUI CounterText;

        public Image[] JellySilhouettes;

        /// <summary>
        /// Counts touch-downs past the minimum count since the last release. The counter text snaps
        /// to the finger at 1 and tweens there from 2 onward.
        /// </summary>
        private int _count;

        // Touched jellies
        private int _touchedPieceCount;
        /// <summary>
        /// Sum of the touched pieces' Size values. It is shown as the counter and capped at
        /// _maxMergeSize for the prediction.
        /// </summary>
        private int _touchedJellySize;

        // Jelly config data
        private int      _minMergeCount;
        private int      _minPopSize;
        private int      _maxMergeSize;
        private float    _fatJellySizeMultiplier;

        // Targets
        private IPuzzlePiece _moveTarget;

        // Tweens
        private bool _shouldAnimateScale = true;
        /// <summary>
        /// Non-null while the merge fade-out runs; a release during that time leaves the prediction
        /// visible.
        /// </summary>
        private Sequence _handlingMergeTween;
        /// <summary>
        /// Kept so the next non-animated prediction can kill it before snapping the scale.
        /// </summary>
        private Sequence _predictionScaleTween;

        #region MonoBehaviour Stuff

        public bool IsCounterOn
        {
            // Settings are read on every access, so a change takes effect at the next touch or
            // merge.
            get { return ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_MATCH_COUNTER); }
        }

        public bool AreHintsOn
        {
            get { return ServiceLocator.Get<ISettingsService>().IsEnabled(SettingsService.PPREFS_KEY_MERGE_HINT); }
        }

        private void OnValidate()
        {
        }

        private void Awake()
        {
            MonoSingletons.Add(this, true);

            var configService = ServiceLocator.Get<IConfigService>();

            // Get the jelly config, if not, don't automatically crash but warn about it
            Option<JellyConfig> jellyConfig = configService.GetConfig<JellyConfig>();
            JPDebug.Assert(jellyConfig.HasValue, "UIMergeCounter: Missing JellyConfig.");

            var jelly = jellyConfig.Value;

            _minMergeCount = jelly.JellyMinMergeSize;
            _minPopSize = jelly.JellyMinPopSize;
            _maxMergeSize = jelly.JellyMaxMergeSize;
            _fatJellySizeMultiplier = jelly.FatJellySizeMultiplier;

            // Make sure we start with everything hidden
            CounterText.alpha = 0;
            // The counter text starts transparent and the prediction objects start inactive, until
            // a touch chain qualifies.
            MergePredictionImage.gameObject.SetActive(false);
            MergePredictionParticles.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            PuzzlePiece.OnTouchStateChanged += HandleOnTouchStateChanged;
        }

        private void Update()
        {
            // Keep prediction image on top of piece
            if(_moveTarget != null)
            {
                // Particles follow the position only; the silhouette also copies the rotation.
                MergePredictionImage.transform.position = _moveTarget.CachedTransform.position;
                MergePredictionImage.transform.rotation = _moveTarget.CachedTransform.rotation;

                MergePredictionParticles.transform.position = _moveTarget.CachedTransform.position;
            }
        }

        private void OnDestroy()
        {
            RemoveListener();
        }
        #endregion Events

        public void Reset()
        {
            // Removing first stops repeated Reset calls from stacking subscriptions, because
            // removing a handler that isn't attached does nothing.
            RemoveListener();
            AddListener();
        }

        private void AddListener()
        {
            ServiceLocator.Get<ILevelPlayService>().OnStartingMerge += HandleMergeStarted;
        }

        private void RemoveListener()
        {
            if(ServiceLocator.Has<ILevelPlayService>())
            {
                // The Has check lets this run during teardown, after the level service is gone.
                ServiceLocator.Get<ILevelPlayService>().OnStartingMerge -= HandleMergeStarted;
            }
        }

        private void UpdateTouchedJellyCount()
        {
            // Example: touched sizes 1, 1 and 2 give a count of 3 and a size of 4.
            _touchedPieceCount = 0;
            _touchedJellySize = 0;

            var jellies = ServiceLocator.Get<ILevelPlayService>().LevelPlayModel.TouchedPieces;
            foreach(var jelly in jellies)
            {
                _touchedPieceCount += 1;
                _touchedJellySize += jelly.Size;
            }
        }

        private void HandleMergeStarted(IPuzzlePiece merger, int mergeCount, float mergeDuration)
        {
            // Set prediction stuff
            _moveTarget = merger;
            ShowMergeSilhouette(true);
            ShowParticles(true);

            // Example: a 0.6 s merge fades the silhouette over 2.1 s and hides the particles at
            // 0.48 s.
            _handlingMergeTween = DOTween.Sequence().Append(MergePredictionImage.DOFade(0f, mergeDuration + EXTRA_FADEOUT_DURATION))
                                                    .OnKill(() =>
                                                    {
                                                        _handlingMergeTween = null;
                                                        // DOTween kills a completed sequence by default, so
                                                        // this also runs after a normal finish.
                                                        _shouldAnimateScale = true;
                                                    });

            ServiceLocator.Get<IScheduler>().ScheduleAction(() =>
            {
                ShowParticles(false);
            }, mergeDuration * 0.8f);
        }

        private void ShowParticles(bool state)
        {
            MergePredictionParticles.gameObject.SetActive(state && AreHintsOn);
        }

        private void ShowMergeSilhouette(bool state)
        {
            MergePredictionImage.gameObject.SetActive(state && AreHintsOn);
        }

        private void HandleOnTouchStateChanged(PuzzlePiece puzzlePiece)
        {
            UpdateTouchedJellyCount();

            if(puzzlePiece.Touched == false)
            {
                // A release restarts the counter's snap-then-tween cycle.
                _count = 0;

                // The prediction is hidden only when no merge fade is running and too few pieces
                // remain touched; otherwise it stays up.
                if(_handlingMergeTween == null &&
                    _touchedPieceCount < _minMergeCount )
                {
                    _moveTarget = null;
                    ShowMergeSilhouette(false);
                    ShowParticles(false);

                    _shouldAnimateScale = true;
                }

                return;
            }

            // Example: with a minimum merge count of 3 and a minimum pop size of 4, touching a
            // third size-1 piece shows the counter at 3 but no silhouette. A fourth piece raises
            // the size to 4 and shows it.
            if(_touchedPieceCount >= _minMergeCount)
            {
                _count += 1;

                AnimateCounterText(_touchedPieceCount);

                if(_touchedJellySize >= _minPopSize)
                {
                    _moveTarget = puzzlePiece;

                    SetupPredictionSilhouette(puzzlePiece);

                    ShowParticles(true);

                    SetupMergePrediction( );
                }
            }
        }

        private void SetupPredictionSilhouette(PuzzlePiece puzzlePiece)
        {
            var silhouetteIndexForColor = GetSilhouetteIndexForColor(puzzlePiece.PersistentState.Color);
            // An unmapped colour logs a warning and leaves the previous sprite and visibility
            // unchanged.
            if(silhouetteIndexForColor < 0 || silhouetteIndexForColor >= JellySilhouettes.Length)
            {
                JPDebug.LogWarning("UIMergeCounter", "Invalid jelly silhouette index: " + silhouetteIndexForColor);
                return;
            }

            // Set the target silhouette
            MergePredictionImage.sprite = JellySilhouettes[silhouetteIndexForColor].sprite;

            // Prepare jelly colour silhouette
            ShowMergeSilhouette(true);
        }

        private int GetSilhouetteIndexForColor(PuzzlePieceColor color)
        {
            switch(color)
            {
                case PuzzlePieceColor.First:
                    return 0;

                case PuzzlePieceColor.Second:
                    return 1;

                case PuzzlePieceColor.Third:
                    return 2;

                case PuzzlePieceColor.Fourth:
                    return 3;

                case PuzzlePieceColor.Fifth:
                    return 4;
            }

            // Any other colour gets -1, which the caller rejects.
            return -1;
        }

        private void SetupMergePrediction()
        {
            // Example: a summed size of 14 with a maximum of 10 predicts size 10.
            int finalSize = Mathf.Min(_touchedJellySize, _maxMergeSize);

            // SetupMergePredictionTweens runs before this field is overwritten, so a non-animated
            // update kills the previous prediction tween, not the new one.
            _predictionScaleTween = SetupMergePredictionTweens(finalSize, _shouldAnimateScale);
            // Later updates snap instead of animating until the merge tween's kill callback
            // re-arms this flag.
            _shouldAnimateScale = false;

            // only animate scale on creation
            _predictionScaleTween.Play();
        }

        private void AnimateCounterText(int jellyCount)
        {
            if(IsCounterOn == false)
            {
                return;
            }

            // Set text
            if(_touchedJellySize < _maxMergeSize)
            {
                // Below the maximum the summed size is shown; at or above it, the localized
                // maximum label is shown.
                CounterText.text = _touchedJellySize.ToString();
            }
            else
            {
                CounterText.text = JPLocalization.uiIngameMaxSize;
            }

            // jellyCount is the piece count and drives the text's pop scale; the number shown is
            // the summed size.
            Sequence sequence = SetupCounterTextTweens(jellyCount);
            sequence.Play();
        }

        private Sequence SetupMergePredictionTweens(int finalSize, bool shouldAnimate)
        {
            Sequence sequence = DOTween.Sequence();

            AppendMergePredictionAlphaTweens(sequence, shouldAnimate);
            AppendPredictionScaleTween(sequence, finalSize, shouldAnimate);

            return sequence;
        }

        private Sequence SetupCounterTextTweens(int jellyCount)
        {
            // The text normally sits 1 unit to the left of the finger. AppendTextMoveTween moves
            // it to the right when the finger is at world X below -2.5.
            float fontOffsetX = 1f;

            Sequence sequence = DOTween.Sequence();
			AppendTextAlphaTweens(sequence);
            // The alpha tweens are appended, fading in over 0.5 s and out over 0.5 s. The move and
            // scale tweens are inserted at time 0, so they run alongside the fade-in.
            AppendTextMoveTween(sequence, fontOffsetX);
			AppendTextScaleTween(sequence, jellyCount);
            return sequence;
		}

		private void AppendPredictionScaleTween(Sequence sequence, int finalSize, bool shouldAnimate)
        {
            float targetscale = JellyModifier.GetVisualSizeForJellySize(finalSize, _fatJellySizeMultiplier);

            if(shouldAnimate)
            {
                // The first prediction grows from scale 1 to the target over 0.5 s, alongside its
                // fade-in.
                MergePredictionImage.transform.localScale = Vector3.one;
                sequence.Insert(0, MergePredictionImage.transform.DOScale(targetscale, 0.5f));
            }
            else
            {
                if(_predictionScaleTween != null)
                {
                    // Kill(false) stops the old tween without completing it, so its scale can't
                    // overwrite the snapped value.
                    _predictionScaleTween.Kill(false);
                }

                MergePredictionImage.transform.localScale = new Vector3(targetscale, targetscale, 1);
            }
        }

		private void AppendTextScaleTween(Sequence sequence, int jellyCount)
        {
            float maxJellyCount = Mathf.Min(jellyCount, _maxMergeSize);
		    // Example: 4 pieces with a maximum of 10 scale the text to 1.2, then back to 1 over
		    // the following second.
		    float scale = 1f + maxJellyCount * FONT_SIZE_INCREASE;

            sequence.Insert(0f, CounterText.transform.DOScale(scale, 0.5f))
                    .Insert(0.5f, CounterText.transform.DOScale(1f, 1f));
		}

        private void AppendTextMoveTween(Sequence sequence, float fontOffsetX)
		{
            // Move towards the finger, but get it further away depending on the screen count
            Vector3 fingerWorldPos = UnityEngine.Camera.main.ScreenToWorldPoint(MonoSingletons.Get<TouchController>().GetInputStatus().Position);

            // Hack-ish
            if(fingerWorldPos.x < -2.5f)
            {
                // A finger at world X below -2.5 places the text to the right of the finger
                // instead.
                fontOffsetX = -1f;
            }

            // The text sits 1 unit above the finger.
            Vector2 destination = new Vector2(fingerWorldPos.x - fontOffsetX, fingerWorldPos.y + FONT_OFFSET_Y);
            if(_count > 1)
            {
                // Only move on the 2nd time on
                sequence.Insert(0f, CounterText.transform.DOMove(destination, 0.2f));
            }
            else
            {
                CounterText.transform.position = destination;
            }
		}

        private void AppendMergePredictionAlphaTweens(Sequence sequence, bool shouldAnimate)
        {
            // A zero duration makes later updates jump straight to full opacity.
            float duration = shouldAnimate ? 0.5f : 0;
            sequence.Append(MergePredictionImage.DOFade(1.0f, duration));
        }

        private void AppendTextAlphaTweens(Sequence sequence)
        {
            // Alpha
            sequence.Append(DOTween.To(() => CounterText.alpha, a => CounterText.alpha = a, 1f, 0.5f))
                    .Append(DOTween.To(() => CounterText.alpha, a => CounterText.alpha = a, 0f, 0.5f));
        }

        #region disable & cleanup

        private void OnDisable()
        {
            // Paired with the subscription in OnEnable, because the event is static and would
            // otherwise keep calling a disabled counter.
            PuzzlePiece.OnTouchStateChanged -= HandleOnTouchStateChanged;
        }
        #endregion
    }
}
