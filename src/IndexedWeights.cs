/*
 * A weight table by index with a running sum, used to draw an index at random in proportion to its
 * weight.
 */
using System;
using FullInspector;
using UnityEngine;

namespace DorlaRia
{
	[Serializable]
    public class IndexedWeights
    {
        public float[] WeightByIndex;

        /// <summary>
        /// Kept only by SetWeightByIndex; writes to the public array bypass it.
        /// </summary>
        public float WeightSum { get; private set; }

		public IndexedWeights(int maxSize)
        {
			this.WeightByIndex = new float[maxSize];
		}
        
		public float GetWeightByIndex(int index) {
			return WeightByIndex[index];
		}
		
		public void SetWeightByIndex(int index, float weight){
			WeightSum -= WeightByIndex[index];
			this.WeightByIndex[index] = weight;
			WeightSum += WeightByIndex[index];
		}
		
		public int GetRandomIndex() {
			// Walks the weights, subtracting each; e.g. {0,2,3}, sum 5, draw 4: index 0 is skipped
			// as zero, 4 exceeds 2 leaving 2, and 2 ≤ 3 picks index 2.
			float prob = UnityEngine.Random.Range(0f, WeightSum);

			int row = 0;
			foreach (float f in WeightByIndex) {
				float w = f;
				if (w > 0 && prob <= w) {
					break;
				}
				row++;
				prob -= w;
			}
			return row;
		}

        
        public override string ToString()
        {
            var logStr = "[Weights]\n";
            for (var index = 0; index < this.WeightByIndex.Length; index++)
            {
                logStr += index + ": " + WeightByIndex[index] + " | ";
            }
            logStr += "\n\n";

            return logStr;
        }
	}
}
