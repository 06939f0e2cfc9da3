/*
 * Keeps one process-wide map from source-address-and-PGN keys to the last acknowledge status
 * recorded. It is reached only through the static Instance because the constructor is private. The
 * concurrent dictionary allows Add, Get and Clear to be called from several threads.
 */
using System.Collections.Concurrent;

namespace ElvaRo.Core.J1939.Engine
{
    class J1939AcknowledgeCache : IJ1939AcknowledgeCache
    {
        internal static readonly IJ1939AcknowledgeCache Instance = new J1939AcknowledgeCache();

        private readonly ConcurrentDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> cache = 
            new ConcurrentDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge>();

        private J1939AcknowledgeCache()
        { }

        public void Add(IJ1939AcknowledgeCacheKey key, J1939Acknowledge acknowledge)
        {
            // The indexer overwrites any earlier status stored under an equal key.
            cache[key] = acknowledge;
        }

        public J1939Acknowledge? Get(IJ1939AcknowledgeCacheKey key)
        {
            // A missing key yields null, so callers can tell a status that was never recorded from
            // a recorded NA.
            if (!cache.TryGetValue(key, out J1939Acknowledge value))
            {
                return null;
            }

            return value;
        }

        public void Clear()
        {
            cache.Clear();
        }
    }
}
