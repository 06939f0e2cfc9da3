namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Key to bytes store behind a .ctree path in the database cache folder (captions, part numbers,
    /// parameter definitions). The entries are kept in a BlobDict beside the path; Set outside a bulk
    /// session is written at once, inside one when the session stops.
    /// </summary>
    internal abstract class CTree
    {
        private readonly BlobDict _store;
        private BlobDict.BulkSession? _bulk;

        /// <param name="addressing">Width of the file offsets.</param>
        /// <param name="path">Path of the tree.</param>
        /// <param name="keyCharacters">The characters most keys are made of.</param>
        /// <param name="initialSize">Expected number of entries.</param>
        /// <param name="bufferSize">Bytes collected before they are written; a longer value is written on its own.</param>
        /// <param name="valuesEncrypted">Whether the subclass encrypts the values.</param>
        protected CTree(CTreeAddressing addressing, string path, string keyCharacters, int initialSize, int bufferSize, bool valuesEncrypted)
        {
            Path = path;
            _store = new BlobDict(path, (uint)bufferSize);
        }

        public string Path { get; }

        protected void SetInternal(string key, byte[] value)
        {
            _store.Set(key, value);
        }

        /// <summary>
        /// Null for an unknown key.
        /// </summary>
        protected byte[]? GetInternal(string key)
        {
            return _store.Get(key);
        }

        /// <summary>
        /// Closes the file that reads keep open.
        /// </summary>
        public void Close()
        {
            _store.Close();
        }

        protected void StartBulkInternal()
        {
            _bulk = _store.Bulk();
        }

        protected void StopBulkInternal()
        {
            _bulk?.Dispose();
            _bulk = null;
        }
    }
}
