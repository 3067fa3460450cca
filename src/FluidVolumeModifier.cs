/* 
 * FluidVolumeModifier.cs
 * 
 * A block of fluids in the scene
 */

using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    /// <summary>
    /// A polygon trigger region that acts as fluid: fluidable pieces entering it take on its
    /// density, and pieces leaving it drop back to no fluid.
    /// </summary>
    public class FluidVolumeModifier : BasicModifier
    {
        public float Density;
        public float Level;
        public List<Vector2> PolygonShape;

        public FluidVolumeModifier()
        {
            Type = ModifierType.FluidVolume;
        }

        public override void Configure(ModifierConfig config)
        {
            base.Configure(config);
            var waterConfig = config as FluidVolumeModifierConfig;

            if (waterConfig != null)
            {
                // Only a configured shape of exactly four points is used; a null shape or any
                // other point count falls back to a box built from the piece's scale.
                if (waterConfig.PolygonShape != null && waterConfig.PolygonShape.Count == 4)
                {
                    PolygonShape = new List<Vector2>();
                    foreach (Vec2 point in waterConfig.PolygonShape)
                        PolygonShape.Add(point.ToVector2());
                }
                else
                {
                    PolygonShape = BuildPolygonFromScale();
                }

                Density = waterConfig.Density;
                // In the built box the first point is the top-left corner, so Level is the top
                // edge in the volume's local space; FluidableModifier adds the volume's world y to
                // it to get the surface height.
                Level = PolygonShape[0].y;
                
                PolygonCollider2D polyCollider = GetComponent<PolygonCollider2D>();
                polyCollider.SetPath(0, PolygonShape.ToArray());

                // The collider path now carries the volume's size, so scale is set back to one
                // instead of being applied on top of it.
                PPiece.CachedTransform.localScale = Vector2.one;

                var waterDisplay = GetComponent<WaterDisplay>();
                if(waterDisplay != null)
                {
                    waterDisplay.CreateWater(this);
                }
            }
        }

        public override void Reset()
        {
            base.Reset();

            // Only density is cleared; the polygon and Level keep their values until the next
            // Configure.
            Density = 0f;
        }

        /// <summary>
        /// Builds a box centered on the origin, clockwise from the top-left, with half-extents of
        /// 0.65 of the local scale; for example, scale (2, 1) gives corners at x ±1.3 and y ±0.65.
        /// </summary>
        private List<Vector2> BuildPolygonFromScale()
        {
            float collisionScale = 0.65f;
            Vector3 scale = PPiece.CachedTransform.localScale;
            var points = new List<Vector2>();

            points.Add(new Vector2(-scale.x * collisionScale, scale.y * collisionScale));
            points.Add(new Vector2(scale.x * collisionScale, scale.y * collisionScale));
            points.Add(new Vector2(scale.x * collisionScale, -scale.y * collisionScale));
            points.Add(new Vector2(-scale.x * collisionScale, -scale.y * collisionScale));

            return points;
        }

        void OnTriggerEnter2D(Collider2D otherCollider)
        {
            FluidableModifier f = otherCollider.GetComponent<FluidableModifier>();
            if (f != null)
            {
                f.ApplyFluidVolume(this);
            }
        }

        void OnTriggerExit2D(Collider2D otherCollider)
        {
            // The piece's fluid is cleared on exit without checking whether this is the volume it
            // was using.
            FluidableModifier f = otherCollider.GetComponent<FluidableModifier>();
            if (f != null)
            {
                f.UnapplyFluidVolume();
            }
        }
    }
}
