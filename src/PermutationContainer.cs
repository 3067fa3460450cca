using System;
using System.Collections.Generic;

namespace DorlaRia
{

    /// <summary>
    /// Given a list of arrays of things of size N produce a new list 
    /// enumerating all the permutations of the input in List<T>.
    /// </summary>
    public class PermutationContainer<T>
    {
        /// <summary>
        /// Builds every combination that takes one item from each inner list, in list order.
        /// Example: [[a,b],[1,2,3]] gives 6 lists. Any empty inner list gives no results. An empty
        /// outer list gives one empty list.
        /// </summary>
        private readonly List<List<T>> _original;
        private readonly List<List<T>> _permutations = new List<List<T>>();

        public PermutationContainer(List<List<T>> original)
        {
            _original = original;
            Generate(new List<T>());
        }

        public IEnumerable<List<T>> Permutations
        {
            get { return _permutations; }
        }

        private void Generate(List<T> listSoFar)
        {
            var index = listSoFar.Count;
            if (index == _original.Count)
            {
                // A copy is stored because listSoFar is reused and changed by the recursion.
                _permutations.Add(new List<T>(listSoFar));
                return;
            }

            for (int i = 0, j = _original[index].Count; i < j; i++)
            {
                listSoFar.Add(_original[index][i]);
                Generate(listSoFar);
                // Removing the last pick restores the prefix for the next choice at this depth.
                listSoFar.RemoveAt(listSoFar.Count - 1);
            }
        }
    }
}
