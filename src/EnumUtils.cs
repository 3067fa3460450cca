/*
 * Stateless enum helpers. One builds a value-to-name table for any enum. Two treat
 * PuzzlePieceColor as bit flags: one tests whether more than one bit is set, the other picks one
 * set colour with Unity's random generator. The name getters map values to JPLocalization strings
 * and fall back to the plain enum name for any value they do not list.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia
{
    /// <summary>
    /// Enum helpers: name tables, puzzle-piece colour bits and localized names of piece types,
    /// modifiers and colours.
    /// </summary>
    public static class EnumUtils
    {
        public static Dictionary<T, string> EnumStringsAsDictionary<T>()
        {
            var result = new Dictionary<T, string>();
            // The indexer, not Add, is used, so members sharing an underlying value collapse into
            // one key instead of throwing.
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                result[value] = value.ToString();
            }
            return result;
        }

        /// <summary>
        /// True if more than one colour bit is set.
        /// </summary>
        public static bool IsMixedColor(PuzzlePieceColor color)
        {
            int bits = (int)color;
            // Subtracting 1 clears the lowest set bit: 0b0110 & 0b0101 = 0b0100, nonzero, so
            // mixed; 0b0100 & 0b0011 = 0, so single. Zero gives 0 & -1 = 0, so no bits reads as
            // not mixed.
            return (bits & (bits - 1)) != 0;
        }

        /// <summary>
        /// Picks one of the colour bits set in a mixed colour at random.
        /// </summary>
        public static PuzzlePieceColor SelectOneColor(PuzzlePieceColor color)
        {
            var colors = new List<PuzzlePieceColor>();
            foreach (PuzzlePieceColor single in Enum.GetValues(typeof(PuzzlePieceColor)))
            {
                // None is skipped because, if it is 0, (color & None) == None would hold for every
                // colour and add it.
                if (single != PuzzlePieceColor.None && (color & single) == single)
                {
                    colors.Add(single);
                }
            }

            // When no member matches, for example for None, this returns early rather than calling
            // Random.Range on an empty range.
            if (colors.Count == 0)
            {
                return PuzzlePieceColor.None;
            }

            // Unity's int Random.Range excludes its maximum, so First|Third gives the list [First,
            // Third], and each is picked with chance 1/2.
            return colors[UnityEngine.Random.Range(0, colors.Count)];
        }

        public static string GetColorName(PuzzlePieceColor color)
        {
            // Combined colour bits fall to the default branch and return the unlocalized enum
            // name.
            switch (color)
            {
                case PuzzlePieceColor.First:
                    return JPLocalization.coreGameColorBlue;
                case PuzzlePieceColor.Second:
                    return JPLocalization.coreGameColorRed;
                case PuzzlePieceColor.Third:
                    return JPLocalization.coreGameColorGreen;
                case PuzzlePieceColor.Fourth:
                    return JPLocalization.coreGameColorYellow;
                case PuzzlePieceColor.Fifth:
                    return JPLocalization.coreGameColorMagenta;
                default:
                    return color.ToString();
            }
        }

        public static string GetModifierTypeName(ModifierType type, bool plural)
        {
            switch (type)
            {
                case ModifierType.Lock:
                    return plural ? JPLocalization.coreGameModifierLockPlural : JPLocalization.coreGameModifierLock;
                case ModifierType.NonDestroyable:
                    return plural ? JPLocalization.coreGameModifierNonDestroyablePlural : JPLocalization.coreGameModifierNonDestroyable;
                case ModifierType.NonDestroyableFixed:
                    return plural ? JPLocalization.coreGameModifierNonDestroyableFixedPlural : JPLocalization.coreGameModifierNonDestroyableFixed;
                case ModifierType.BadJelly:
                    return plural ? JPLocalization.coreGameTypeBadJellyPlural : JPLocalization.coreGameTypeBadJelly;
                // Mover and Cloner ignore plural and return the same brush string either way.
                case ModifierType.Mover:
                    return JPLocalization.coreGameBrushMover;
                case ModifierType.Cloner:
                    return JPLocalization.coreGameBrushCloner;
                default:
                    return type.ToString();
            }
        }

        public static string GetPuzzlePieceTypeName(PuzzlePieceType type, bool plural)
        {
            switch (type)
            {
                // Jelly also ignores plural.
                case PuzzlePieceType.Jelly:
                    return JPLocalization.coreGameTypeJelly;
                case PuzzlePieceType.BlockerSmall:
                    return plural ? JPLocalization.coreGameTypeBlockerSmallPlural : JPLocalization.coreGameTypeBlockerSmall;
                case PuzzlePieceType.BlockerMedium:
                    return plural ? JPLocalization.coreGameTypeBlockerMediumPlural : JPLocalization.coreGameTypeBlockerMedium;
                case PuzzlePieceType.BlockerHard:
                    return plural ? JPLocalization.coreGameTypeBlockerHardPlural : JPLocalization.coreGameTypeBlockerHard;
                default:
                    return type.ToString();
            }
        }
    }
}
