/*
 * Wraps a serialized sprite array so callers can index it and read its length directly.
 */
using UnityEngine;

namespace DorlaRia
{
    public class SpriteCollectionContainer : MonoBehaviour
    {
        public Sprite[] Collection;

        public Sprite this[int indexer]
        {
            get { return Collection[indexer]; }
        }

        public int Length
        {
            get { return Collection.Length; }
        }
    }
}
