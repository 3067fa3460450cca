using System.Collections.Generic;
using UnityEngine;


namespace DorlaRia
{
    /// <summary>
    /// Cache of sprite collection prefabs keyed by id. Each is instantiated under this object on
    /// first request and kept for later calls.
    /// </summary>
    public class SpriteCollectionDatabase : MonoBehaviour
    {
        /// <summary>
        /// The size type is not part of the key. Whichever size type first loads an id is the one
        /// every later caller gets.
        /// </summary>
        private readonly Dictionary<string, SpriteCollectionContainer> _spriteCollections = new Dictionary<string, SpriteCollectionContainer>();

        /// <summary>
        /// Preload the collection in memory if it's not there so it can be accessed without any lag.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collectionSizeType"></param>
        public void PreloadCollection(string id, CollectionSizeType collectionSizeType)
        {
            SpriteCollectionContainer container;
            // Ids already cached are skipped, so preloading twice costs nothing.
            if(_spriteCollections.TryGetValue(id, out container) == false)
            {
                SpawnCollection(id, collectionSizeType);
            }
        }

        /// <summary>
        /// Search for a specific sprite collection by id and returns it if it's there.
        /// If it isn't, spawn it from a prefab, add it to the dictionary, and return it.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collectionSizeType"></param>
        /// <returns></returns>
        public SpriteCollectionContainer GetSpriteCollection(string id, CollectionSizeType collectionSizeType)
        {
            // Collection is there, return it
            SpriteCollectionContainer spriteCollection;
            if(_spriteCollections.TryGetValue(id, out spriteCollection))
            {
                return spriteCollection;
            }

            SpawnCollection(id, collectionSizeType);

            // SpawnCollection has added the id by now; if the load failed, the call has already
            // thrown.
            return _spriteCollections[id];
        }

        /// <summary>
        /// Spawns a sprite collection of the specified size type.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="collectionSizeType"></param>
        private void SpawnCollection(string id, CollectionSizeType collectionSizeType)
        {
            // Any size type other than Medium or Fat uses the default prefab path.
            string resource = ResourceLocator.PREFABS_SPRITECOLLECTIONS;
            switch(collectionSizeType)
            {
                case CollectionSizeType.Medium:
                    resource = ResourceLocator.PREFABS_SPRITECOLLECTIONS_MEDIUM;
                break;

                case CollectionSizeType.Fat:
                    resource = ResourceLocator.PREFABS_SPRITECOLLECTIONS_FAT;
                break;
            }

            // Collection isn't there, get it from disk
            SpriteCollectionContainer newSpriteCollection = Instantiate(Resources.Load<SpriteCollectionContainer>(resource + id));

            // Nest it so we can keep the Scene hierarchy clean and predictable
            newSpriteCollection.gameObject.transform.SetParent(transform);

            // Add throws on a duplicate id. Both callers check the dictionary first.
            _spriteCollections.Add(id, newSpriteCollection);
        }
    }
}
