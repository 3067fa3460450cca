/*
 * Caches images both as PNG files under the persistent data path and as sprites packed into a
 * 1024x1024 RGB atlas texture. AddImageData hashes the incoming bytes and copies them into the
 * atlas and onto disk when the id is new or its bytes changed, then raises OnCacheUpdated.
 * GetSprite serves from the in-memory dictionary and loads a file into the atlas on first request.
 * Packing goes left to right in rows; a full row starts a new one above the tallest placed sprite,
 * and a full atlas starts a fresh texture. Start must run first, since it sets the data path and
 * creates the atlas.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Alsanor.ThreadSafe; using static Alsanor.ThreadSafe.Unity3D;

namespace DorlaRia
{
    public class CachedImage
    {
        public Sprite sprite;
        /// <summary>
        /// Hash of the source file bytes; AddImageData compares it to skip unchanged images.
        /// </summary>
        public int hash;
    }

    public class ImageCachingService : AbstractService, IImageCachingService
    {
        private static readonly Vector2 defaultPivot = new Vector2(0.5f, 0.5f);
        private const int ATLAS_WIDTH = 1024;
        private const int ATLAS_HEIGHT = 1024;

        private string _dataPath;

        private Texture2D _texture;
        /// <summary>
        /// Next insert position in atlas pixels: _xoffset advances by each image's width, and
        /// _yoffset is the bottom of the current row.
        /// </summary>
        private float _xoffset;
        private float _yoffset;

        private Dictionary<string, CachedImage> _images;

        public event Action OnCacheUpdated = () => { };

        public ImageCachingService()
        {
            _images = new Dictionary<string, CachedImage>();
            OnCacheUpdated = () => { };
        }

        public override void Start()
        {
            Unity3D.Init();

            _dataPath = Paths.PersistentDataPath + "/imageCache/";
            if(!Directory.Exists(_dataPath))
                Directory.CreateDirectory(_dataPath);

            CreateTexture();
        }

        public override void Cleanup(bool triggeredManually)
        {
            // Clears only the in-memory entries; the files stay on disk, so HasSprite and
            // GetSprite still find them. The atlas and offsets are not reset.
            _images.Clear();            
            OnCacheUpdated = () => { };
        }

        public bool HasSprite(string id)
        {
            // True for images that exist only on disk, without loading them.
            return _images.ContainsKey(id) || File.Exists(GetFilename(id));
        }

        /// <summary>
        /// Returns null when the id is neither in memory nor on disk.
        /// </summary>
        public Sprite GetSprite(string id)
        {
            CachedImage image;
            if(!_images.TryGetValue(id, out image))
            {
                string filename = GetFilename(id);
                if(File.Exists(filename))
                {
                    byte[] fileData = File.ReadAllBytes(filename);
                    int hash = ComputeHash(fileData);
                    image = CopyToAtlas(id, fileData, null, hash);
                }
            }

            return image == null ? null : image.sprite;
        }

        /// <summary>
        /// Example: sending identical bytes twice for one id skips the copy and the file write on
        /// the second call, but the event still fires.
        /// </summary>
        public void AddImageData(string id, byte[] data)
        {
            int hash = ComputeHash(data);

            CachedImage image;
            _images.TryGetValue(id, out image);

            // copy the new image into the image atlas
            if (image == null || image.hash != hash)
            {
                // Passing the existing entry writes changed pixels into its old rect instead of
                // reserving new space.
                CopyToAtlas(id, data, image, hash);

                string filename = GetFilename(id);
                File.WriteAllBytes(filename, data);
            }

            OnCacheUpdated();
        }

        private void CreateTexture()
        {
            _texture = new Texture2D(ATLAS_WIDTH, ATLAS_HEIGHT, TextureFormat.RGB24, false);
            _xoffset = 0;
            _yoffset = 0;
        }

        private CachedImage CopyToAtlas(string id, byte[] data, CachedImage image, int hash)
        {
            // A 1x1 placeholder; LoadImage resizes it to the decoded image's dimensions.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(data);

            if (image == null)
            {
                // On row overflow, the next row starts at the highest top edge among all cached
                // sprites. Example: sprites of heights 64 and 100 at y 0 give _yoffset 100.
                if (_xoffset + tex.width > _texture.width)
                {
                    foreach (var img in _images.Values)
                    {
                        float yPos = img.sprite.rect.y + img.sprite.rect.height;
                        if(yPos > _yoffset)
                            _yoffset = yPos;
                    }
                    _xoffset = 0;
                }

                // if we haven't reserved space, and there's no new space, create a new atlas texture and start again
                if (_yoffset + tex.height > _texture.height)
                   CreateTexture();
                
                // from our current atlas insert position, create a new sprite
                var rect = new Rect(_xoffset, _yoffset, tex.width, tex.height);
                // The sprite references the current _texture; after CreateTexture, earlier sprites
                // keep pointing at the older texture object.
                var sprite = Sprite.Create(_texture, rect, defaultPivot);

                _xoffset += tex.width;

                _images[id] = image = new CachedImage{
                    sprite = sprite,
                    hash = hash
                };
            }

            // A replacement must have the same width and height as the image it replaces, because
            // its pixels are written into the old sprite's rect.
            image.hash = hash;
            var pixels = tex.GetPixels();
            UnityEngine.Object.Destroy(tex);
            var imgRect = image.sprite.rect;
            _texture.SetPixels((int)imgRect.x, (int)imgRect.y, (int)imgRect.width, (int)imgRect.height, pixels);
            // Apply uploads the texture changes to the GPU and runs once per copied image.
            _texture.Apply();

            return image;
        }

        private string GetFilename(string id)
        {
            // The id is used verbatim as the file name.
            return string.Format("{0}{1}.png", _dataPath, id);
        }

        // compute a simple FNV hash on the data
        public static int ComputeHash(byte[] data)
        {
            // Each byte is XORed into the running value and then multiplied by the prime.
            int hash = unchecked((int)2166136261);

            for (int i = 0; i < data.Length; i++)
                hash = unchecked(hash ^ data[i]) * 16777619;

            // These shift-and-add rounds spread small input differences across all bits; the
            // result may be negative.
            hash += hash << 13;
            hash ^= hash >> 7;
            hash += hash << 3;
            hash ^= hash >> 17;
            hash += hash << 5;
            return hash;
        }
    }
}
