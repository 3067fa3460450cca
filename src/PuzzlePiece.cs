/*
 * Runs one pooled game piece: its size, colour, touch, merge, pop, hit and collect behaviour, with
 * most of the work passed on to a collection of modifier components. Public calls such as Pop,
 * Hit, Merge and Collect set their flags at once but defer the real work through
 * InvokeActionWithDelay into a queue. Update drains that queue one action per frame, and only
 * while no display is animating, so effects play out in call order after the visuals settle.
 * Results go to the level play service and to instance and static events. Reset returns the piece
 * to a spawnable state and clears queued work and instance listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Lambda;

namespace DorlaRia
{
    public class PuzzlePiece : MonoBehaviour, IPuzzlePiece
    {
        #region Fields Constants
        public const int MAX_SPRITE_PLANE_COUNT = 4;
        public const int MAX_DISPLAY_COUNT = 5;

        /// <summary>
        /// World-space height used by IsOnScreen; a piece counts as on screen only while its y
        /// position is below this value.
        /// </summary>
        public const float SCREEN_TOP = 6f;
        /// <summary>
        /// Mass restored to the rigidbody by ResetRigidbody whenever the piece is recycled.
        /// </summary>
        public const float DEFAULT_JELLY_MASS = 5f;

        /// <summary>
        /// Shared by every piece and only ever incremented by Configure, so each configured piece
        /// gets a distinct sorting offset.
        /// </summary>
        public static int TotalPieceCount = 0;
        #endregion

        #region Actions

        /// <summary>
        /// The static events are shared by all pieces and are not cleared by ClearDelegates, so
        /// their subscribers outlive each recycle.
        /// </summary>
        public static event Action<PuzzlePiece> OnDied = delegate { };
        public static event Action<PuzzlePiece> OnRecylce = delegate { };
        public static event Action<PuzzlePiece> OnTouchStateChanged = delegate { };

        /// <summary>
        /// Instance events start as empty delegates so they can be invoked without a null check;
        /// ClearDelegates puts them back to that state on Reset.
        /// </summary>
        public event Action<PuzzlePiece> OnPop = delegate { };
        public event Action<PuzzlePiece> OnHit = delegate { };
        public event Action<PuzzlePiece> OnCollect = delegate { };

        public event Action<PuzzlePiece> OnMerge = delegate { };
        public event Action<PuzzlePiece> OnMergeFinished = delegate { };
        public event Action<PuzzlePiece> OnGettingMerged = delegate { };
        public event Action<PuzzlePiece> OnRadiusChanged = delegate { };
        public event Action<bool, int> OnShowHitpoints = delegate { };

        #endregion

        #region Public Properties

        public PersistentPieceData PersistentState { get; set; }
        public bool IsDespawned { get; private set; }

        /// <summary>
        /// Deferred work from InvokeActionWithDelay; Update runs at most one entry per frame and
        /// only while no display is animating.
        /// </summary>
        private Queue<Action> _actionsAfterAnimation = new Queue<Action>();

        public void OnDespawned()
        {
            IsDespawned = true;
        }

        public void OnSpawned()
        {
            IsDespawned = false;
        }

        public int Size
        {
            get
            {
                return _size;
            }
            // Setting the size also recomputes IsTerminal. Reading TerminalSize needs JellyConfig,
            // so this setter needs the config service even on Reset.
            set
            {
                _size = value;
                // With a max merge size of 4, sizes 4 and above are terminal and size 3 is not.
                IsTerminal = _size >= TerminalSize;
            }
        }

        /// <summary>
        /// Loaded once from JellyConfig and cached in _terminalSize; later config changes are not
        /// picked up.
        /// </summary>
        private int TerminalSize
        {
            get
            {
                if (!_terminalSize.HasValue)
                {
                    Option<JellyConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<JellyConfig>();
                    JPDebug.Assert(config.HasValue, "PuzzlePiece: Missing JellyConfig.");
                    _terminalSize = config.Value.JellyMaxMergeSize;
                }

                return _terminalSize.Value;
            }
        }

        /// <summary>
        /// Loaded once from GameConfig and cached in _mergeRange on first read.
        /// </summary>
        public float MergeRange
        {
            get
            {
                if (!_mergeRange.HasValue)
                {
                    Option<GameConfig> config = ServiceLocator.Get<IConfigService>().GetConfig<GameConfig>();
                    JPDebug.Assert(config.HasValue, "PuzzlePiece: Missing GameConfig.");
                    _mergeRange = config.Value.MaxNeighbourDistanceFromEdge;
                }

                return _mergeRange.Value;
            }
        }

        public HitInfo HitData { get; private set; }

        public Transform CachedTransform
        {
            get
            {
                // Caches the component transform on first access so later reads skip the component
                // lookup.
                return _transform ?? (_transform = transform) ;
            }
        }

        public bool IsOnScreen
        {
            get
            {
                Vector3 position = CachedTransform.position;
                return position.y < SCREEN_TOP;
            }
        }

        public bool Touched { get; private set; }
        public bool Held { get; private set; }
        public bool Highlighted { get; private set; }
        public bool IsSelectable { get; private set; }
        public bool IsActiveInTutorial { get; private set; }
        public int RemainingHitsToResolve { get; private set; }
        public List<HitInfo> ExplosionsThatHitMe { get; private set; }
        public bool ScheduledForPopping { get; private set; }
        public bool IsAlive { get; private set; }
        public bool IsTerminal { get; private set; }
        public bool IsAboutToGetMerged { get; private set; }
        public bool IsPopped { get; private set; }

        public List<IModifier> Modifiers
        {
            get
            {
                return _modifiers.All;
            }
        }

        public List<BasicDisplay> Displays { get; private set; }
        public int SortingOrderOffset { get; private set; }
        public float Radius { get; private set; }
        public Vector2 DisplacementSinceTouch { get; private set; }
        public Rigidbody2D Rigidbody { get; private set; }

        public JellyAudioManager JellyAudio
        {
            get
            {
                return _jellyAudioManager ?? (_jellyAudioManager = MonoSingletons.Get<JellyAudioManager>());
            }
        }

        #endregion

        #region Computed Properties (Public)

        /// <summary>
        /// Sets up the modifier collection, display list and hit list, and caches components before
        /// any other member uses them. The layer read here is what MoveToDefaultLayer restores
        /// later.
        /// </summary>
        public void Awake()
        {
            _modifiers = new ModifierCollection();
            Displays = new List<BasicDisplay>();

            _collider = GetComponent<Collider2D>();
            Rigidbody = GetComponent<Rigidbody2D>();

            UpdateRadius();
            IsAlive = true;
            IsSelectable = true;

            ExplosionsThatHitMe = new List<HitInfo>();

            _defaultLayer = gameObject.layer;
        }

        private void Update()
        {
            // Everything queued waits while any display is animating; this check runs again each
            // frame until all displays are idle.
            if (_actionsAfterAnimation.Count > 0)
            {
                foreach (BasicDisplay display in Displays)
                {
                    if (display.IsAnimating)
                        return;
                }

                Action action = _actionsAfterAnimation.Dequeue();
                action.Invoke();
            }
        }

        /// <summary>
        /// Uses physics steps: while touched, velocity times step length is summed into
        /// DisplacementSinceTouch (a velocity of (2,0) over a 0.02 s step adds 0.04 on x). Every
        /// step the body is awake, the piece reports itself as moving to PieceMonitor.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (Rigidbody != null)
            {
                if (Touched)
                {
                    DisplacementSinceTouch += Rigidbody.velocity * Time.fixedDeltaTime;
                }

                if (!Rigidbody.IsSleeping())
                {
                    MonoSingletons.Get<PieceMonitor>().PieceIsMoving(this);
                }
            }
        }

        /// <summary>
        /// A piece can grow only if it has a Jelly modifier and every other modifier is one of the
        /// four listed here. Example: Jelly, Fluidable and HoldHighlight give 3 - 1 - 1 - 1 = 0, so
        /// it returns true. Jelly plus any unlisted modifier leaves 1, so it returns false.
        /// </summary>
        public bool CanGrow()
        {
            if (!HasModifier(ModifierType.Jelly)) return false;

            int modifierCount = Modifiers.Count - 1;

            if (HasModifier(ModifierType.Fluidable))
                modifierCount = modifierCount - 1;

            if (HasModifier(ModifierType.HoldHighlight))
                modifierCount = modifierCount - 1;

            if (HasModifier(ModifierType.TutorialUIElement))
                modifierCount = modifierCount - 1;

            if (HasModifier(ModifierType.MergeHighlight))
                modifierCount = modifierCount - 1;

            return modifierCount < 1;
        }

        /// <summary>
        /// As a round action, the size change is queued and then acknowledged to the level play
        /// service as a move. Otherwise it is applied at once, with no acknowledgement.
        /// </summary>
        public void GrowToSize(int size, bool asRoundAction = false, float delay = 0f)
        {
            if (asRoundAction)
            {
                InvokeActionWithDelay(() => DoGrowToSize(size, true), "DoGrowToSize", delay);
            }
            else
            {
                DoGrowToSize(size, false);
            }
        }

        private void DoGrowToSize(int size, bool asRoundAction)
        {
            Size = size;

            Option<IModifier> modifier = _modifiers.GetModifier(ModifierType.Jelly);

            if (modifier.HasValue)
            {
                JellyModifier jellyModifier = (JellyModifier)modifier.Value;
                // AddModifier only reconfigures an existing HoldHighlight, so calling this on
                // every grow does not stack highlights.
                AddHighlightModifierIfNeeded();
                jellyModifier.UpdateSizeRepresentation(Option.None);

                foreach (BasicDisplay display in Displays)
                {
                    // Displays are updated only when a Jelly modifier exists; Size itself is
                    // stored in all cases.
                    display.ConfigureForColour(PersistentState.Color, Size);
                }
            }

            if (asRoundAction)
            {
                ServiceLocator.Get<ILevelPlayService>().AcknowledgeMove(this);
            }
            CompleteTutorialStep();
        }

        /// <summary>
        /// Advances the tutorial only when a TutorialUIElement modifier is present; otherwise it
        /// does nothing.
        /// </summary>
        public void CompleteTutorialStep()
        {
            Option<IModifier> option = _modifiers.GetModifier(ModifierType.TutorialUIElement);
            if(option.HasValue)
                ((TutorialUIElementModifier) option.Value).CompleteTutorialStep();
        }

        public void SetColor(PuzzlePieceColor color, bool asRoundAction = false, float delay = 0f)
        {
            if (asRoundAction)
            {
                InvokeActionWithDelay(() => DoSetColor(color, true), "DoSetColor", delay);
            }
            else
            {
                DoSetColor(color, false);
            }
        }

        private void DoSetColor(PuzzlePieceColor color, bool asRoundAction)
        {
            // The colour is stored in PersistentState first, so later ConfigureForColour calls,
            // for example from DoGrowToSize, see the new colour.
            PersistentState.Color = color;

            foreach (BasicDisplay display in Displays)
            {
                display.ConfigureForColour(color, Size);
                display.ConfigureForKeyOrLockOrBlock(color, this);
            }

            if (asRoundAction)
            {
                ServiceLocator.Get<ILevelPlayService>().AcknowledgeMove(this);
            }

            CompleteTutorialStep();
        }

        public bool CanHandlePop()
        {
            // A piece that has already popped cannot pop again; otherwise at least one modifier
            // must accept the pop.
            return  !IsPopped && _modifiers.TestForAny( modifier => modifier.CanHandlePop());
        }

        public void Pop(float delay = 0f)
        {
            // Set right away rather than in DoPop, so IsHitable returns false for this piece
            // during the delay.
            ScheduledForPopping = true;
            PrepareForExplosion(true, delay);
            // With zero delay, the explosion preparation is enqueued before DoPop and so runs
            // first.
            InvokeActionWithDelay(DoPop, "Pop", delay);
        }

        private void DoPop()
        {
            // Only modifiers that accept a pop get Pop; IsPopped is set afterwards, and then
            // listeners are told.
            _modifiers.CallOnEachIf(mod => mod.CanHandlePop(), mod => mod.Pop());

            IsPopped = true;
            OnPop(this);
        }

        /// <summary>
        /// Returns the radius of the first modifier, in collection order, that can handle a pop, or
        /// 0 if none can.
        /// </summary>
        public float GetPopRadius()
        {
            foreach (IModifier modifier in Modifiers)
            {
                if (modifier.CanHandlePop())
                {
                    return modifier.GetPopRadius();
                }
            }

            return 0f;
        }

        public void PrepareForExplosion(bool prepared, float delay = 0f)
        {
            InvokeActionWithDelay(() => DoPrepareForExplosion(prepared), "PrepForExplosion", delay);
        }

        private void DoPrepareForExplosion(bool prepared)
        {
            // Modifiers are notified only when the prepared state actually changes, so repeated
            // requests with the same value do nothing.
            if (_preparedForExplosion != prepared)
            {
                _modifiers.CallOnEach(modifier => modifier.PrepareForExplosion(prepared));

                _preparedForExplosion = prepared;
            }
        }

        public bool IsToucheable(PuzzlePieceColor color)
        {
            return _modifiers.TestForAll(modifier => modifier.IsTouchable(color));
        }

        /// <summary>
        /// Acts only when the state changes. Releasing clears the displacement counted in
        /// FixedUpdate; touching plays the match sound, chosen by the two non-destroyable flags.
        /// The static OnTouchStateChanged fires in both cases.
        /// </summary>
        public void Touch(bool touched)
        {
            if (Touched != touched)
            {
                _modifiers.CallOnEach(modifier => modifier.Touch(touched));
                Touched = touched;

                if (!Touched)
                {
                    DisplacementSinceTouch = Vector2.zero;
                }
                else
                {
                    JellyAudio.PlayJellyMatch(_modifiers.HasAny(ModifierType.NonDestroyable),
                                              _modifiers.HasAny(ModifierType.NonDestroyableFixed));
                }

                OnTouchStateChanged(this);
            }
        }

        /// <summary>
        /// Forwards to modifiers only on a real change, like Touch and Highlight.
        /// </summary>
        public void Hold(bool held)
        {
            if (Held != held)
            {
                _modifiers.CallOnEach(modifier => modifier.Hold(held));

                Held = held;
            }
        }

        /// <summary>
        /// Applied to displays directly, without a changed-state check or any modifier involvement.
        /// </summary>
        public void Dim(bool dimmed)
        {
            foreach (BasicDisplay display in Displays)
            {
                display.Dim(dimmed);
            }
        }

        public void SetDimPower(float power)
        {
            foreach (BasicDisplay display in Displays)
            {
                display.SetDimPower(power);
            }
        }

        public void Highlight(bool highlighted)
        {
            if (Highlighted != highlighted )
            {
                _modifiers.CallOnEach(modifier => modifier.Highlight(highlighted));

                Highlighted = highlighted;
            }
        }

        public bool IsCollectable()
        {
            // Only a touched piece can be collected, and only if every modifier agrees.
            return Touched && _modifiers.TestForAll(modifier => modifier.IsCollectable());
        }

        /// <summary>
        /// IsAlive and IsSelectable drop at once, so merges and queued hits ignore the piece during
        /// the delay. The reason is stored for DoGetCollected.
        /// </summary>
        public void Collect(CollectionReason collectionReason, float delay = 0f)
        {
            IsAlive = false;
            IsSelectable = false;
            _collectionReason = collectionReason;

            TrySetKinematic(true);

            InvokeActionWithDelay(DoGetCollected, "GetCollected", delay);
        }

        public bool CanAwardDestroyScore()
        {
            return _modifiers.TestForAny(modifier => modifier.CanAwardDestroyScore());
        }

        public bool IsMergeableInto(IPuzzlePiece merger)
        {
            // A dead or collected piece is never mergeable, whatever its modifiers say.
            return IsAlive && _modifiers.TestForAll(modifier => modifier.IsMergeableInto(merger) );
        }

        /// <summary>
        /// Marks the piece at once; the modifiers are moved toward the target transform later,
        /// through the queue.
        /// </summary>
        public void GetMergedInto(IPuzzlePiece piece, int orderInMerge, float delay = 0f)
        {
            IsAboutToGetMerged = true;
            InvokeActionWithDelay(() => DoGetMergedInto(piece, orderInMerge), "GetMerged", delay);
        }

        private void DoGetMergedInto(IPuzzlePiece piece, int orderInMerge)
        {
            _modifiers.CallOnEachIf(modifier => modifier.IsMergeableInto(piece),
                modifier => modifier.GetMergedInto(piece.CachedTransform, orderInMerge));

            OnGettingMerged(this);
        }

        /// <summary>
        /// The other piece's size is read now, at call time, so changes to it before the delayed
        /// DoMerge runs do not affect this merge.
        /// </summary>
        public void Merge(IPuzzlePiece puzzlePiece, int orderInMerge, int totalMergeCount, float delay = 0f)
        {
            int pieceSize = puzzlePiece.Size;

            InvokeActionWithDelay(() => DoMerge(pieceSize, orderInMerge, totalMergeCount), "DoMerge", delay);
        }

        public void PrepareForMerge(float delay = 0f)
        {
            InvokeActionWithDelay(() => DoPrepareForMerge(), "PrepareForMerge", delay);
        }

        private void DoPrepareForMerge()
        {
            _modifiers.CallOnEach(modifier => modifier.PrepareForMerge());
        }

        /// <summary>
        /// orderInMerge appears to count from 1 up to totalMergeCount. In a 3-piece merge, step 1
        /// adds the highlight and hands lost-on-merge modifiers to the level play service, and step
        /// 3 raises OnMergeFinished. Radius is re-read after every step because modifiers may have
        /// resized the collider.
        /// </summary>
        private void DoMerge(int puzzlePieceSize, int orderInMerge, int totalMergeCount)
        {
            _modifiers.CallOnEach(modifier => modifier.Merge(puzzlePieceSize, orderInMerge, totalMergeCount));

            UpdateRadius();

            if (orderInMerge == 1)
            {
                AddHighlightModifierIfNeeded();

                // The lost modifiers are handed over before DeactivateModifiersLostOnMerge removes
                // them from the collection.
                ServiceLocator.Get<ILevelPlayService>().CollectModifiers(GetModifiersLostOnMerge());
                DeactivateModifiersLostOnMerge();
            }

            OnMerge(this);

            if (orderInMerge == totalMergeCount)
            {
                OnMergeFinished(this);
            }
        }

        private void DeactivateModifiersLostOnMerge()
        {
            _modifiers.RemoveAll(modifier => modifier.IsLostOnMerge());
        }

        private IEnumerable<IModifier> GetModifiersLostOnMerge()
        {
            return Modifiers.Where(modifier => modifier.IsLostOnMerge());
        }

        private void AddHighlightModifierIfNeeded()
        {
            ModifierConfig config = new ModifierConfig(ModifierType.HoldHighlight);
            // The display name is cleared before AddModifier applies this config.
            config.DisplayName = null;
            this.AddModifier<HoldHighlightModifier>(config);
        }

        public void AddMergeHighlightModifier()
        {
            ModifierConfig config = new ModifierConfig(ModifierType.MergeHighlight);
            config.DisplayName = null;
            this.AddModifier<MergeHighlightModifier>(config);
        }

        /// <summary>
        /// Returns true only for a live piece that is not scheduled to pop and that has either an
        /// explosion-affected blocker or only explosion-affected modifiers.
        /// </summary>
        public bool IsHitable()
        {
            if ((!IsAlive || ScheduledForPopping) || !(HasBlocker() || IsAffectedByExplosions()))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool HasBlocker()
        {
            return _modifiers.TestForAny(modifier => modifier.HasBlocker() && modifier.IsAffectedByExplosions());
        }

        public bool IsAffectedByExplosions()
        {
            return _modifiers.TestForAll(modifier => modifier.IsAffectedByExplosions());
        }

        public void ShowHitpoints(bool show)
        {
            OnShowHitpoints(show, HitpointsRemaing());
        }

        /// <summary>
        /// Sums the hitpoints of all modifiers; with modifiers at 2 and 3 it returns 5.
        /// </summary>
        public int HitpointsRemaing()
        {
            int sum = 0;
            _modifiers.CallOnEach(modifier => sum += modifier.HitpointsRemaining());
            return sum;
        }

        /// <summary>
        /// The pending-hit counter and the hit list are updated at once. DoHit later decrements the
        /// counter and removes the entry.
        /// </summary>
        public void Hit(Vector2 origin, float damage, HitInfo hitData, float delay = 0f)
        {
			RemainingHitsToResolve += 1;
            ExplosionsThatHitMe.Add(hitData);

            InvokeActionWithDelay(() => DoHit(origin, damage, hitData), "Hit", delay);
        }

        private void DoHit(Vector2 origin, float damage, HitInfo hitData)
        {
            // A piece that died before the queued hit ran returns here without changing the
            // counter or the hit list.
            if (!IsAlive)
                return;

            RemainingHitsToResolve -= 1;

            bool hit = false;

            // Blockers hit by explosions absorb the damage first.
            foreach (IModifier modifier in Modifiers)
            {
                if (modifier.HasBlocker() && modifier.IsAffectedByExplosions())
                {
                    modifier.Hit(origin, damage);
                    hit = true;
                }
            }

            // Only when no blocker was hit, and only if every modifier is affected by explosions,
            // does the damage pass to all of them.
            if (!hit && IsAffectedByExplosions())
            {
                foreach (IModifier modifier in Modifiers)
                {
                    if (modifier.IsAffectedByExplosions())
                    {
                        modifier.Hit(origin, damage);
                        hit = true;
                    }
                }
            }

            HitData = hitData;

            // A hit that landed is reported to the level play service and OnHit; a hit that landed
            // on nothing is acknowledged as a finished move instead.
            if (hit)
            {
                ServiceLocator.Get<ILevelPlayService>().HandlePieceHit(this);
                OnHit(this);
            }
            else
            {
                JPDebug.Assert(RemainingHitsToResolve >= 0, $"PP: has {RemainingHitsToResolve} remaining hits");
                ServiceLocator.Get<ILevelPlayService>().AcknowledgeMove(this);
            }

            ExplosionsThatHitMe.Remove(hitData);
        }

        public bool IsFreeToMove()
        {
            return _modifiers.TestForAll(modifier => modifier.IsFreeToMove());
        }

        /// <summary>
        /// Making the body kinematic always works. Making it dynamic again needs every modifier to
        /// allow movement.
        /// </summary>
        public void TrySetKinematic(bool setKinematic)
        {
            if (Rigidbody != null)
            {
                if (setKinematic)
                {
                    Rigidbody.isKinematic = true;
                }
                else if (IsFreeToMove())
                {
                    Rigidbody.isKinematic = false;
                }
            }
        }

        /// <summary>
        /// With no step, every piece is selectable on the normal layer. During a step, only pieces
        /// whose Tutorial modifier is active in that step are selectable and drawn on the tutorial
        /// layer.
        /// </summary>
        public void PrepareForTutorialStep(Option<int> step)
        {
            if (!step.HasValue)
            {
                IsSelectable = true;
                IsActiveInTutorial = false;
                MoveDisplaysToNormalLayer();
            }
            else
            {
                int tutorialStep = step.Value;
                if (!_modifiers.HasAny(ModifierType.Tutorial))
                {
                    IsSelectable = false;
                    IsActiveInTutorial = false;
                    MoveDisplaysToNormalLayer();
                }
                else
                {
                    TutorialModifier modifier = (TutorialModifier)_modifiers.GetModifier(ModifierType.Tutorial).Value;

                    if (modifier.IsActiveInStep(tutorialStep))
                    {
                        IsSelectable = true;
                        IsActiveInTutorial = true;
                        MoveDisplaysToTutorialLayer();
                    }
                    else
                    {
                        IsSelectable = false;
                        IsActiveInTutorial = false;
                        MoveDisplaysToNormalLayer();
                    }
                }
            }
        }

        protected void MoveDisplaysToNormalLayer()
        {
            foreach (BasicDisplay display in Displays)
            {
                display.MoveToDefaultLayer();
            }
        }

        protected void MoveDisplaysToTutorialLayer()
        {
            foreach (BasicDisplay display in Displays)
            {
                display.MoveToTutorialLayer();
            }
        }

        /// <summary>
        /// Hides the displays, puts the object on the "Hidden" layer and marks it not alive;
        /// MoveToDefaultLayer undoes all three using the layer saved in Awake.
        /// </summary>
        public void MoveToHiddenLayer()
        {
            foreach (BasicDisplay display in Displays)
            {
                display.gameObject.SetActive(false);
            }

            gameObject.layer = LayerMask.NameToLayer("Hidden");
            IsAlive = false;
        }

        public void MoveToDefaultLayer()
        {
            foreach (BasicDisplay display in Displays)
            {
                display.gameObject.SetActive(true);
            }

            gameObject.layer = _defaultLayer;
            IsAlive = true;
        }

        /// <summary>
        /// A delay of about zero enqueues right away. Otherwise a coroutine waits that many seconds
        /// and then enqueues. In both cases the action runs later from Update, never inside this
        /// call. The name is passed through but not used by the queue.
        /// </summary>
        protected void InvokeActionWithDelay(Action action, string name, float delay)
        {
            if (Mathf.Approximately(delay, 0f))
            {
                _actionsAfterAnimation.Enqueue(action);
            }
            else
            {
                StartCoroutine(DoInvokeActionWithDelay(action, name, delay));
            }
        }

        /// <summary>
        /// Reset stops this coroutine with StopAllCoroutines, so a delayed action not yet enqueued
        /// is dropped when the piece recycles.
        /// </summary>
        IEnumerator DoInvokeActionWithDelay(Action action, string info, float delay)
        {
            yield return new WaitForSeconds(delay);
            _actionsAfterAnimation.Enqueue(action);
        }

        public void UpdateRadius()
        {
            if (_collider != null)
            {
                Radius = _collider.bounds.extents.x; // assuming round collider.
                if (OnRadiusChanged != null)
                    OnRadiusChanged.Invoke(this);
            }
        }

        protected void DoGetCollected()
        {
            // The final step is queued as a second action, so it runs only after the displays
            // finish the collection animations the modifiers start.
            _modifiers.CallOnEach(modifier => modifier.GetCollected(_collectionReason));

            _actionsAfterAnimation.Enqueue(()=>
            {
                _collider.enabled = false;
                ServiceLocator.Get<ILevelPlayService>().CollectPiece(this);
                OnCollect(this);
                // Die resets and recycles the piece, so nothing after collection should expect its
                // old state.
                Die();
            });
        }

        /// <summary>
        /// Recycles without raising OnDied, unlike Die.
        /// </summary>
        public void DespawnSilently()
        {
            Reset();
        }

        #endregion

        #region LifeCycle (Protected)

        
        /// <summary>
        /// OnDied fires before Reset, so listeners still see the piece's state before recycling.
        /// </summary>
        protected void Die()
        {
            if(OnDied != null)
                OnDied.Invoke(this);

            Reset();
        }

        /// <summary>
        /// Puts the piece back to its spawn state. Coroutines stop first so no delayed action comes
        /// in afterwards. Modifiers reset before the rigidbody so IsFreeToMove reflects the reset
        /// modifiers. Listeners and the action queue are cleared near the end, and then the static
        /// OnRecylce is raised.
        /// </summary>
        private void Reset()
        {
            StopAllCoroutines();

            Size = 1;

            _collider.enabled = true;

            IsAlive = true;
            IsAboutToGetMerged = false;
            _collectionReason = CollectionReason.None;
            _preparedForExplosion = false;
            IsSelectable = true;
            IsPopped = false;
            Highlighted = false;
            Touched = false;
			RemainingHitsToResolve = 0;
            ExplosionsThatHitMe.Clear();
            ScheduledForPopping = false;

            _modifiers.Reset();

            IsActiveInTutorial = false;
            MoveDisplaysToNormalLayer();

            ResetRigidbody();
            ClearDelegates();

            OnRecylce(this);
        }

        /// <summary>
        /// The body goes back to dynamic only if the modifiers allow movement; otherwise it keeps
        /// its kinematic state.
        /// </summary>
        protected virtual void ResetRigidbody()
        {
            Rigidbody.mass = DEFAULT_JELLY_MASS;
            TrySetKinematic(false);
        }

        protected void ClearDelegates()
        {
            OnPop = delegate { };
            OnMerge = delegate { };
            OnMergeFinished = delegate { };
            OnGettingMerged = delegate { };
            OnCollect = delegate { };
            OnHit = delegate { };
            OnShowHitpoints = delegate { };
            OnRadiusChanged = delegate { };
            // Clearing the queue drops every pending deferred action, including queued hits,
            // merges and collections.
            _actionsAfterAnimation.Clear();
        }

        public void Configure(PuzzlePieceConfig config)
        {
            // Each configured piece gets a step of 5: the first piece gets 0, the second 5, the
            // third 10.
            SortingOrderOffset = TotalPieceCount++ * 5;
            PersistentState = new PersistentPieceData(config.Type, config.BrushName, config.Color);
            Size = config.Size;
            UpdateRadius();
        }

        /// <summary>
        /// If a modifier of this type already exists, it is only reconfigured. Otherwise a
        /// component of T is found or added, reset, configured and then added to the collection.
        /// </summary>
        public IModifier AddModifier<T>(ModifierConfig modifierConfig) where T : BasicModifier
        {
            if (!_modifiers.HasAny(modifierConfig.Type))
            {
                T newModifier = this.AddNewModifierIfNeeded<T>(modifierConfig.Type);
                if(newModifier != null)
                {
                    newModifier.Reset();
                    newModifier.Configure(modifierConfig);
                    _modifiers.Add(newModifier);
                }
                return newModifier;
            }
            else
            {
                return _modifiers.Configure(modifierConfig);
            }
        }

        /// <summary>
        /// Reuses a component of type T only when its Type matches the request. A T with a
        /// different Type is destroyed and a fresh component is added.
        /// </summary>
        private T AddNewModifierIfNeeded<T>(ModifierType requestedType) where T : BasicModifier
        {
            T existingModifier = this.gameObject.GetComponent<T>();

            if (existingModifier == null)
            {
                return this.gameObject.AddComponent<T>();
            }
            else if(existingModifier.Type != requestedType)
            {
                GameObject.Destroy(existingModifier);
                return this.gameObject.AddComponent<T>();
            }
            else
            {
                return existingModifier;
            }
        }

        public bool HasModifier(ModifierType type)
        {
            return _modifiers.HasAny(type);
        }

        public Option<IModifier> GetModifier(ModifierType type)
        {
            return _modifiers.GetModifier(type);
        }
        #endregion

        #region Members

        private int _size;
        /// <summary>
        /// Nullable caches for TerminalSize and MergeRange; null means not loaded yet.
        /// </summary>
        private int? _terminalSize;
        private float? _mergeRange;

        private Transform _transform;

        private ModifierCollection _modifiers;

        /// <summary>
        /// Last prepared state sent to modifiers; used by DoPrepareForExplosion to skip repeats and
        /// cleared on Reset.
        /// </summary>
        private bool _preparedForExplosion;
        private CollectionReason _collectionReason;

        private Collider2D _collider;

        private JellyAudioManager _jellyAudioManager;

        /// <summary>
        /// The layer read in Awake, restored by MoveToDefaultLayer after a hide.
        /// </summary>
        private int _defaultLayer;
        #endregion
    }
}
