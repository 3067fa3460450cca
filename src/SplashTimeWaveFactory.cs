/*
 * Builds a queue of batches of sizes for a number of remaining moves. CreateConfigObject divides
 * the moves by each divisor to get a count per size, and the size marked with REMAINDER_FLAG takes
 * whatever is left. CreateNonRandomList expands those counts into a flat list, which is sorted
 * ascending and cut into batches of BATCH_SIZE. For 30 moves the counts are 4 of 20, 6 of 12, 10
 * of 10 and 10 of 8. That gives one batch of 30 sizes, starting with the 8s.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


namespace DorlaRia
{
    public static class SplashTimeWaveFactory
    {
        public static int BATCH_SIZE = 30;

        /// <summary>
        /// The value that CreateConfigObject treats as the remainder marker, matched with
        /// Mathf.Approximately.
        /// </summary>
        public static float REMAINDER_FLAG = -1; // -1 = the remaining to fit 30 into
        public static Dictionary<int, float> DivisorsBySize = new Dictionary<int, float>()
        {
            {20, 7}, //size5 every 7 moves aprox.
            {12, 5}, //size4 every 5 moves aprox.
            {10, 3}, //size3 every 3 moves aprox.
            {8, REMAINDER_FLAG}, //size2 remainder
        };

        public static Option<Queue<SplashTime>> CreateWavesForMoves(int remainingMoves)
        {
            // Zero moves yields Option.None rather than an empty queue.
            if (remainingMoves == 0)
                return Option.None;

            var nonRandomList = CreateNonRandomList(remainingMoves);
            nonRandomList.Sort();
            var result = EnqueueSortedList(nonRandomList);

            if (result == null || result.Count < 1)
                return Option.None;
            return result;
        }

        public static Queue<SplashTime> EnqueueSortedList(List<int> list)
        {
            Queue<SplashTime> result = new Queue<SplashTime>();

            // The +1 allows for a partly filled final batch. 65 sizes give 3 batches of 30, 30 and
            // 5, while exactly 30 gives a second batch that stays empty.
            var resultQueueSize = list.Count / BATCH_SIZE + 1;
            for (int iBatch = 0; iBatch < resultQueueSize; iBatch++)
            {
                var sizeList = new List<int>();
                var currentIndex = iBatch * BATCH_SIZE;
                for (int iBatchSpot = 0; iBatchSpot < BATCH_SIZE; iBatchSpot++)
                {
                    if (list.Count > currentIndex + iBatchSpot)
                        sizeList.Add(list[currentIndex + iBatchSpot]); //order is important
                }

                JPDebug.Assert(sizeList.Count <= BATCH_SIZE, $"SplashTimeWaveFactory: splashTimeList creation fail.");

                // Empty batches are skipped, so the queue holds only batches with at least one
                // size.
                if (sizeList.Count > 0)
                    result.Enqueue(new SplashTime(sizeList));
            }

            return result;
        }

        public static List<int> CreateNonRandomList(int remainingMoves)
        {
            var splashTimeWaveConfig = CreateConfigObject(remainingMoves);
            var result = new List<int>();
            foreach (var keyValuePair in splashTimeWaveConfig)
            {
                // A count of zero or less adds no entries.
                for (int iSize = 0; iSize < keyValuePair.Value; iSize++) //add instances of size
                {
                    result.Add(keyValuePair.Key);
                }
            }

            return result;
        }

        public static Dictionary<int, int> CreateConfigObject(float remainingMoves)
        {
            var result = new Dictionary<int, int>();
            var assigned = 0;
            var remainderSize = 0;
            foreach (var divPair in DivisorsBySize)
            {
                if (!Mathf.Approximately(divPair.Value, REMAINDER_FLAG))
                {
                    // Counts are rounded half away from zero. With 10 moves this gives 10/7 → 1,
                    // 10/5 → 2 and 10/3 → 3.
                    var sizeAmount = (int)Math.Round(remainingMoves / divPair.Value, MidpointRounding.AwayFromZero);
                    result[divPair.Key] = sizeAmount;
                    assigned += sizeAmount;
                }
                else
                {
                    remainderSize = divPair.Key;
                }
            }

            // The remainder size gets the moves left after the other counts. With 10 moves that is
            // 10 - 6 = 4, so the counts always sum to the truncated move count.
            result[remainderSize] = (int)remainingMoves - assigned;
            return result;
        }
    }
}
