/* 
 * FluidableModifier.cs
 * Script for objects that can be affected by a FluidVolumeModifier
 */

using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// Pushes the piece with buoyancy and drag from the fluid volume it is currently in, and lowers
    /// its gravity scale by the fraction of it that is under the surface.
    /// </summary>
    public class FluidableModifier : BasicModifier
    {
        /// <summary>
        /// Compared against the fluid's density in ApplyBuoyancy; when the fluid is denser, the
        /// difference is negative, and its product with a downward gravity pushes the piece up.
        /// </summary>
        public float density = 15f;
        private float dragCoefficient = 0.2f;

        /// <summary>
        /// Forces are computed only on every fifth fixed step and multiplied by this count, so the
        /// force averaged over the steps in between stays about the same.
        /// </summary>
        private int _updateFrequency = 5;

        // referenced modifiers
        public FluidVolumeModifier FluidVolume2D;

        private float _fluidDensity, _fluidDensityDefault, _crossSectionArea, _submersion, _volume, _sizeY, _originalGravityScale;
        private Rigidbody2D _rigidbody2d;
        private Collider2D _collider2d;

        private int _updateCount;

        /// <summary>
        /// Helper variable for precise physics bug determination. The
        /// physics bug can happen when the physical blocks trigger
        /// the parent container of the liquid because of its own velocity.
        /// </summary>
        private int _framesPerBugCheck;
        private int _framesSinceLastCheck;

        public FluidableModifier()
        {
            Type = ModifierType.Fluidable;
        }

        protected override void Awake()
        {
            _rigidbody2d = GetComponent<Rigidbody2D>();
            _collider2d = GetComponent<Collider2D>();
            // Kept so that gravity is always scaled from the starting value rather than
            // compounding, and so it can be restored in ResetPhysics.
            _originalGravityScale = _rigidbody2d.gravityScale;
            // This is two seconds' worth of steps at the target frame rate; for example, 60 gives
            // 120.
            _framesPerBugCheck = Application.targetFrameRate * 2;
            // Needs the rigidbody cached above, because ResetPhysics writes drag and gravity
            // scale.
            ResetPhysics();
        }

        /// <summary>
        /// Calculate and update the fluidity of the object based on its submersion level (linearly interpolated between 0 and 1).
        /// These calculations are supposed to run outside Update() in order to correspond to the framenrate of the physics engine.
        /// </summary>
        private void FixedUpdate()
        {
            if (FluidVolume2D != null)
            {
                // The counter starts at 0, so forces are applied on the first step and then on
                // every fifth step: it is set to 0 and bumped to 1, and climbs back to 5.
                if (_updateCount % _updateFrequency == 0)
                {
                    UpdateSubmersion();
                    ApplyBuoyancy();
                    ApplyDrag();
                    _updateCount = 0;
                }
                ++_updateCount;
                // The post-increment compares before counting, so with 120 the check runs on every
                // 121st fixed step.
                if (_framesSinceLastCheck++ >= _framesPerBugCheck)
                {
                    CheckIfOutOfWater();
                    _framesSinceLastCheck = 0;
                }
            }
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);
            // Bounds feed the volume, cross-section and height used by every later force
            // calculation, so they are taken once the piece is configured.
            UpdateVolume();
            // Subscribed here and removed in Reset; each Configure has to be paired with a Reset
            // or the handler is added twice.
            PPiece.OnRadiusChanged += HandleSizeChanged;
        }

        public override void Reset()
        {
            base.Reset();
            ResetPhysics();
            PPiece.OnRadiusChanged -= HandleSizeChanged;
        }

        private void ResetPhysics()
        {
            // With the volume cleared, UpdateSubmersion sees no fluid, sets submersion to 0 and
            // restores the full gravity scale.
            UnapplyFluidVolume();
            _fluidDensity = _fluidDensityDefault;
            _submersion = 0;
            _rigidbody2d.drag = 0;
            _rigidbody2d.gravityScale = _originalGravityScale;
        }

        private void HandleSizeChanged(PuzzlePiece piece)
        {
            UpdateVolume();
        }

        private void UpdateVolume()
        {
            // Collider bounds are a world-space box; for example, 1 wide by 2 tall gives _sizeY 2,
            // volume 2 and a cross-section of about 1.41.
            Bounds bounds = _collider2d.bounds;
            _sizeY = bounds.size.y;
            _volume = bounds.size.x * bounds.size.y;
            _crossSectionArea = Mathf.Sqrt(_volume);
        }

        private void CheckIfOutOfWater()
        {
            // True when the fluid's world surface lies below the piece's center minus its full
            // height, that is, when the center is more than one height above the water.
            if (FluidVolume2D.Level + FluidVolume2D.gameObject.transform.position.y < PPiece.CachedTransform.position.y - _sizeY)
            {
                UnapplyFluidVolume();
                JPDebug.LogWarning(nameof(FluidableModifier), $"Floating jelly on level {ServiceLocator.Get<IConfigService>().SelectedLevelConfig.LevelName}.");
            }
        }

        private void UpdateSubmersion()
        {
            float s;
            // Unity's bool conversion also treats a destroyed volume as absent.
            if (!FluidVolume2D)
            {
                s = 0;
            }
            else
            {
                Vector2 currentPos = PPiece.CachedTransform.position;
                // Treats the transform position as the vertical center of the piece.
                float pieceTop = currentPos.y + _sizeY / 2;
                // Example: _sizeY 1 and pieceTop 0.25 above Level give heightAboveWater 0.25, wet 0.75 and s
                // 0.75. Gravity scale then becomes 0.25 of the original.
                float heightAboveWater = Mathf.Max(0f, pieceTop - (FluidVolume2D.Level + FluidVolume2D.gameObject.transform.position.y));
                // A piece fully below the surface has heightAboveWater 0, so it gets s 1 and a
                // gravity scale of zero.
                float wet = _sizeY - heightAboveWater;
                s = wet / _sizeY;
            }

            // Gravity scale is only rewritten when submersion changes noticeably.
            if (!Mathf.Approximately(s, _submersion))
            {
                _submersion = s;
                _rigidbody2d.gravityScale = (1 - _submersion) * _originalGravityScale;
            }
        }

        public void ApplyFluidVolume(FluidVolumeModifier fluidVolume2D)
        {
            // Submersion is not recomputed here; it is picked up on the next fixed step that
            // applies forces.
            FluidVolume2D = fluidVolume2D;
            _fluidDensity = FluidVolume2D.Density;
        }

        public void UnapplyFluidVolume()
        {
            FluidVolume2D = null;
            _fluidDensity = _fluidDensityDefault;
            UpdateSubmersion();
        }

        private void ApplyBuoyancy()
        {
            // Example: density 15, fluid 20, volume 1, gravity (0, -9.81) and submersion 1 give
            // (15 - 20) × -9.81, an upward force of 49.05.
            var buoyancy = (density * _volume - _fluidDensity * _volume) * Physics2D.gravity * _submersion;
            _rigidbody2d.AddForce(buoyancy * _updateFrequency);
        }

        private void ApplyDrag()
        {
            // Velocity is negated and then squared with its sign kept, so the drag opposes the
            // motion; for example, velocity (2, -3) gives (-4, 9).
            Vector2 vel = -_rigidbody2d.velocity;
            Vector2 velSquared;
            velSquared.x = vel.x * vel.x;
            if (vel.x < 0) velSquared.x *= -1;
            velSquared.y = vel.y * vel.y;
            if (vel.y < 0) velSquared.y *= -1;

            // Drag scales with fluid density, the square of the speed, the cross-section, the
            // submerged fraction and a 0.2 coefficient; outside fluid the density and submersion
            // are zero, so no drag is added.
            Vector2 drag = _fluidDensity * velSquared * _crossSectionArea * _submersion * dragCoefficient;
            _rigidbody2d.AddForce(drag * _updateFrequency);
        }
    }
}
