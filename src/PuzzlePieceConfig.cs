/*
 * Describes one puzzle piece as serializable data: type, name, jelly color and size, position,
 * scale, z rotation, modifier list and brush. It can copy its placement to and from a Unity
 * Transform. It can be copied field by field or deep-cloned through a JSON round trip. The Jelly
 * helper builds a ready jelly piece.
 */
using System;
using System.Collections.Generic;
using FullInspector;

namespace DorlaRia
{
    [Serializable]
    public class PuzzlePieceConfig : IValidatable
    {
        public PuzzlePieceType Type;

        public string Name;

        /// <summary>
        /// FullInspector looks TypeIsJelly up by this name string, so Color and Size show only for
        /// jelly pieces; renaming the method breaks the link.
        /// </summary>
        [InspectorShowIf("TypeIsJelly")]
        public PuzzlePieceColor Color;

        [InspectorShowIf("TypeIsJelly")]
        public int Size;

        public Vec2 Position = Vec2.Zero;

        [UnityEngine.HideInInspector]
        public Vec2 Scale = Vec2.One;

        [UnityEngine.HideInInspector]
        public float Rotation;

        public ModifierConfig[] ModifierConfigs;

        public string BrushName;

        public PuzzlePieceConfig()
        {
            // Every new piece starts with one None modifier rather than an empty list.
            ModifierConfigs = new ModifierConfig[] { new ModifierConfig(ModifierType.None) };
        }

        public PuzzlePieceConfig(PuzzlePieceConfig other)
        {
            Type = other.Type;
            Name = other.Name;
            Color = other.Color;
            Size = other.Size;
            Position = other.Position;
            Scale = other.Scale;
            Rotation = other.Rotation;
            BrushName = other.BrushName;

            CopyModifierConfigs(other);
        }

        private void CopyModifierConfigs(PuzzlePieceConfig other)
        {

            // A fresh array, so adding or replacing slots on one copy leaves the other's array
            // alone; the elements themselves are whatever CopyTo copies.
            ModifierConfigs = new ModifierConfig[other.ModifierConfigs.Length];
            other.ModifierConfigs.CopyTo(ModifierConfigs, 0);
        }


        private bool TypeIsJelly()
        {
            return Type == PuzzlePieceType.Jelly;
        }

        public void ExtractFromTransform(UnityEngine.Transform transform)
        {
            Position = transform.position;
            Scale = transform.localScale;
            // eulerAngles gives z in 0 to 360 degrees.
            Rotation = transform.rotation.eulerAngles.z;
        }

        public void InjectIntoTransform(UnityEngine.Transform transform)
        {
            transform.position = Position.ToVector2();
            transform.localScale = Scale.ToVector2();
            // Rotate turns by Rotation around z from the transform's current rotation, so the
            // result matches Rotation only on an unrotated transform.
            transform.Rotate(0,0,Rotation);
        }

        public static PuzzlePieceConfig Jelly(int size, PuzzlePieceColor color)
        {
            // Random tilt of -20 to 20 degrees; the modifiers replace the default None with Jelly
            // and Fluidable.
            return new PuzzlePieceConfig() {
                Rotation = UnityEngine.Random.Range(-20f, 20f),
                Size = size,
                Color = color,
                Type = PuzzlePieceType.Jelly,
                ModifierConfigs = new[] { new ModifierConfig(ModifierType.Jelly) { DisplayName = "JellyDisplay" }, new ModifierConfig(ModifierType.Fluidable) }
            };
        }

        public PuzzlePieceConfig Clone()
        {
            // A serialize-then-deserialize round trip gives a copy independent of this one for
            // everything the JSON carries.
            return JsonWrapper.DeserializeObject<PuzzlePieceConfig>(
                JsonWrapper.SerializeObject(this));
        }
    }
}
