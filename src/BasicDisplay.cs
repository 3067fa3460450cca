using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Base of the displays that show a puzzle piece. A display comes from the "Displays" pool,
    /// observes its piece, and keeps its sprite's sorting order at the piece's offset. Dimming
    /// tints the sprite with _dimColor; the dim power fades that tint in and out.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public abstract class BasicDisplay : MonoBehaviour
    {
        public const string TUTORIAL_SORTING_LAYER = "Tutorial";

        /// <summary>
        /// A display that stays on its piece when the piece is recycled, instead of going back to
        /// the pool.
        /// </summary>
        public bool DontDetach;

        [SerializeField]
        protected Color _dimColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        protected bool _dimmed;
        protected int _sortingOrderOffset;

        float _dimPower = 1f;
        bool _defaultSortingLayerKnown;
        int _defaultSortingLayerID;

        SpriteRenderer _spriteRenderer;
        Transform _transform;

        public DisplayType DisplayType { get; set; }

        public bool IsDespawned { get; private set; }

        public virtual bool IsAnimating
        {
            get { return false; }
        }

        public SpriteRenderer MySpriteRenderer
        {
            get { return _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>()); }
        }

        public Transform CachedTransform
        {
            get { return _transform ?? (_transform = transform); }
        }

        protected virtual void Update()
        {
        }

        #region pool messages

        public void OnSpawned()
        {
            IsDespawned = false;
        }

        public void OnDespawned()
        {
            IsDespawned = true;
        }

        #endregion pool messages

        #region API

        /// <summary>
        /// Takes the piece's sorting order offset, so the pieces on the board draw in spawn order.
        /// </summary>
        public virtual void Observe(PuzzlePiece puzzlePiece)
        {
            SetSortingOrderOffset(puzzlePiece.SortingOrderOffset);
        }

        /// <summary>
        /// Displays with sprites per colour and size override this.
        /// </summary>
        public virtual void ConfigureForColour(PuzzlePieceColor color, int size = 1)
        {
        }

        /// <summary>
        /// Displays of keys, locks and blockers that show the piece's colour override this.
        /// </summary>
        public virtual void ConfigureForKeyOrLockOrBlock(PuzzlePieceColor color, PuzzlePiece piece)
        {
        }

        /// <summary>
        /// Dimming starts at full power.
        /// </summary>
        public virtual void Dim(bool dimmed)
        {
            _dimmed = dimmed;
            _dimPower = 1f;
            ApplyTint();
        }

        /// <summary>
        /// 1 is fully dimmed, 0 not dimmed at all; only a dimmed display shows it.
        /// </summary>
        public void SetDimPower(float power)
        {
            _dimPower = Mathf.Clamp01(power);
            ApplyTint();
        }

        /// <summary>
        /// Replaces the previous offset: the sprite's own order stays underneath.
        /// </summary>
        public void SetSortingOrderOffset(int offset)
        {
            MySpriteRenderer.sortingOrder += offset - _sortingOrderOffset;
            _sortingOrderOffset = offset;
        }

        public void MoveToTutorialLayer()
        {
            if (!_defaultSortingLayerKnown)
            {
                _defaultSortingLayerID = MySpriteRenderer.sortingLayerID;
                _defaultSortingLayerKnown = true;
            }
            MySpriteRenderer.sortingLayerID = SortingLayer.NameToID(TUTORIAL_SORTING_LAYER);
        }

        public void MoveToDefaultLayer()
        {
            if (_defaultSortingLayerKnown)
            {
                MySpriteRenderer.sortingLayerID = _defaultSortingLayerID;
            }
        }

        /// <summary>
        /// Back to the state it left the pool in: no offset, shown, not dimmed.
        /// </summary>
        public virtual void Reset()
        {
            MySpriteRenderer.sortingOrder -= _sortingOrderOffset;
            _sortingOrderOffset = 0;
            MySpriteRenderer.enabled = true;
            Dim(false);
        }

        /// <summary>
        /// For DisplayTester: a highlighted or touched piece shows undimmed, otherwise dimmed. A
        /// basic display has nothing to show for the other actions.
        /// </summary>
        public virtual void ShowTestableAction(TestableDisplayAction action, bool state)
        {
            switch (action)
            {
                case TestableDisplayAction.Hilight:
                case TestableDisplayAction.Touch:
                    Dim(!state);
                    break;
            }
        }

        #endregion API

        void ApplyTint()
        {
            float power = _dimmed ? _dimPower : 0f;
            MySpriteRenderer.color = new Color(
                Mathf.Lerp(1f, _dimColor.r, power),
                Mathf.Lerp(1f, _dimColor.g, power),
                Mathf.Lerp(1f, _dimColor.b, power),
                Mathf.Lerp(1f, _dimColor.a, power));
        }
    }
}
