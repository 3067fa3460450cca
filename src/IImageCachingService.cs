/*
 * Caches sprites by string id from raw image bytes. HasSprite checks for a sprite before GetSprite
 * reads it, and OnCacheUpdated signals changes.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
    public interface IImageCachingService : IService
    {
        event Action OnCacheUpdated;
        bool HasSprite(string id);
        Sprite GetSprite(string id);
        void AddImageData(string id, byte[] data);
    }
}
