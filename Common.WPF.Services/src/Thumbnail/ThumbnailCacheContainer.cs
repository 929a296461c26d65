/*
 * Keeps thumbnails as byte arrays in an in-process MemoryCache, where entries are kept or evicted
 * by the policy given at construction. There is no file form: both Save overloads throw, and Clear
 * does nothing.
 */
using System;
using System.Runtime.Caching;

namespace Common.WPF.Services.Thumbnail
{
    public class ThumbnailCacheContainer : IThumbnailContainer
    {
        private readonly MemoryCache _cache;
        private readonly CacheItemPolicy _cachPolicy;

        public ThumbnailCacheContainer(CacheItemPolicy policy, int size = 80)
        {
            _cachPolicy = policy;
            // Each instance creates its own cache, so instances never share entries.
            _cache = new MemoryCache("ThumbnailCaching");
            ThumbnailSize = size;
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }

        public int ThumbnailSize { get; private set; }

        /// <summary>
        /// A null image is stored as an empty array because MemoryCache rejects null values. Add
        /// leaves an existing entry in place, so the first image stored for an id wins.
        /// </summary>
        public void AddThumbnail(string id, byte[] image)
        {
            if (image == null)
            {
                image = new byte[0];
            }
            _cache.Add(id, image, _cachPolicy);
        }

        public byte[] GetThumbnail(string id)
        {
            // Returns null for an id that is absent or evicted. An empty array is returned as
            // stored.
            return _cache[id] as byte[];
        }

        public void Save(string path)
        {
            throw new NotSupportedException();
        }

        public void Save(System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
        }
    }
}
