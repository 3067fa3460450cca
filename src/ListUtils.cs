/*
 * In-place Fisher-Yates shuffle and index swap as List extensions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia {
    public static class ListUtils {
        public static void Shuffle<T>(this List<T> list) {
            for (int i = 0; i < list.Count; i++) {
                // Range's upper bound is exclusive, so the picked index runs from i to Count - 1
                // and every ordering is equally likely.
                list.Swap(i, UnityEngine.Random.Range(i, list.Count));
            }
        }

        public static void Swap<T>(this List<T> list, int firstIndex, int secondIndex) {
            T tmpItem = list[firstIndex];
            list[firstIndex] = list[secondIndex];
            list[secondIndex] = tmpItem;
        }
    }
}
