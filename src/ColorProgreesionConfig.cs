/*
 * Builds per-step color weight tables and draws piece colors from them. ColorProgressionConfig
 * holds a slot-to-color mapping and base weights per slot. In the mapping, 0 marks a slot to fill
 * at random from the colors 1 to 5 that no other slot already uses. ColorProgressionProfile holds
 * sparse points keyed by a 0..1 Progress. ScaleColorProgressioProfile combines them with a config
 * into one point per step, and GetRandomColorForStep draws a color from the point for a step.
 * FillRandomColors must run before scaling whenever the mapping holds a 0.
 */
using System;
using FullInspector;
using UnityEngine;
using System.Collections.Generic;

namespace DorlaRia
{
    [Serializable]
    public class ColorProgressionConfig
    {
        /// <summary>
        /// Mapping value meaning "pick an unused color"; real colors are 1 to 5.
        /// </summary>
        const int RANDOM_COLOR = 0;
        public string ColorProgressionProfile;
        public int[] ColorIndexMapping = new [] {1,2,3,4,5};

        public IndexedWeights BaseColorWeights;

        public ColorProgressionConfig()
        {
        }

        public void FillRandomColors()
        {
            // Starts from all five colors and drops each one already fixed in the mapping, so
            // random slots only get colors not used elsewhere; e.g. {3,0,1,0,5} leaves {2,4},
            // which the two zero slots take in random order.
            var unusedColors = new List<int>() {1, 2, 3, 4, 5};
            foreach (var colorIndex in this.ColorIndexMapping)
            {
                if(colorIndex != RANDOM_COLOR)
                {
                    unusedColors.Remove(colorIndex);    
                }
            }

            for (int i = 0; i < this.ColorIndexMapping.Length; i++)
            {
                if (this.ColorIndexMapping[i] == RANDOM_COLOR)
                {
                    var randomIndex = UnityEngine.Random.Range(0, unusedColors.Count);
                    this.ColorIndexMapping[i] = unusedColors[randomIndex];
                    // Removed once taken so no two random slots get the same color.
                    unusedColors.RemoveAt(randomIndex);
                }
            }
        }
    }

    public class ColorProgressionPoint
    {
        public float Progress;
        public IndexedWeights ColorWeights;

        public ColorProgressionPoint()
        {
        }
    }

    public class ColorProgressionProfile
    {
        public ColorProgressionPoint[] ColorProgressionPoints;
        public bool compressed = true;

        public ColorProgressionProfile()
        {
        }

        public static int MAX_COLOR = 5;

        public PuzzlePieceColor GetRandomColorForStep(int step)
        {
            var color = PuzzlePieceColor.First;

            var colorProgressionPoint = this.PointForStep(step);

            // Slots before the first point's step stay null in a scaled profile, so those steps
            // keep First.
            if (colorProgressionPoint != null)
            {
                // Weighted index n becomes the flag value 1 << n, e.g. index 2 gives 4, so the
                // color enum is read as bit flags.
                color = (PuzzlePieceColor)(1 << colorProgressionPoint.ColorWeights.GetRandomIndex());
            }

            return color;
        }

        public ColorProgressionPoint PointForStep(int step)
        {
            // Steps past the last point reuse the last one; negative steps use the first.
            var maxProfileStepIndex = Mathf.Clamp(step, 0, this.ColorProgressionPoints.Length - 1);
            return this.ColorProgressionPoints[maxProfileStepIndex];
        }

        public ColorProgressionProfile ScaleColorProgressioProfile(ColorProgressionConfig config, int totalSteps)
        {
            var scaledProfile = new ColorProgressionProfile();
            var lastPoint = this.ColorProgressionPoints[this.ColorProgressionPoints.Length - 1];
            // The scaled array needs one slot per step up to the last point; e.g. Progress values
            // 0, 0.5 and 1 with totalSteps 10 give 11 slots.
            var lastPointProfileStep = Mathf.FloorToInt(lastPoint.Progress * totalSteps);

            scaledProfile.ColorProgressionPoints = new ColorProgressionPoint[lastPointProfileStep+1];
            scaledProfile.compressed = false;

            for (int i = 0; i < this.ColorProgressionPoints.Length-1; i++)
            {
                var point = this.ColorProgressionPoints[i];
                var nextPoint = this.ColorProgressionPoints[i + 1];

                var startPointProfileStep = Mathf.FloorToInt(point.Progress * totalSteps);
                var endPointProfileStep = Mathf.FloorToInt(nextPoint.Progress * totalSteps);
                var increments = endPointProfileStep - startPointProfileStep;

                // j runs to increments inclusive, so each segment writes both of its end steps,
                // and the next segment's j of 0 rewrites the shared one; in the example that is
                // steps 0 to 5, then 5 to 10.
                for (int j = 0; j <= increments; j++)
                {
                    var percentPerStep = (float)j / (float)increments;
                    var scaledIndexedWeights = new IndexedWeights(MAX_COLOR);

                    for (int k = 0; k < MAX_COLOR; k++)
                    {
                        var percentAtStep = Mathf.Lerp(point.ColorWeights.GetWeightByIndex(k), nextPoint.ColorWeights.GetWeightByIndex(k), percentPerStep);
                        var baseWeight = config.BaseColorWeights.GetWeightByIndex(k);

                        // Two points on the same step give increments 0, and 0/0 makes the lerp
                        // NaN; the plain base weight is kept then.
                        if (!float.IsNaN(percentAtStep))
                        {
                            baseWeight *= percentAtStep;
                        }

                        // Mapping values are 1-based colors, so slot k's weight lands at its
                        // mapped color minus 1; values must be 1 to 5 here.
                        var mappedIndex = config.ColorIndexMapping[k] - 1;

                        scaledIndexedWeights.SetWeightByIndex(mappedIndex, baseWeight);
                    }

                    scaledProfile.ColorProgressionPoints[startPointProfileStep + j] = new ColorProgressionPoint();
                    scaledProfile.ColorProgressionPoints[startPointProfileStep + j].ColorWeights = scaledIndexedWeights;
                }
            }

            return scaledProfile;
        }
    }
}
