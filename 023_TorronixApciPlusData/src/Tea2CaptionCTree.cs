using System.Text;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// Tea2 caption texts of one language, encrypted, under a kind ("pn", "e", "ev", "sSid", ...)
    /// followed by the codes that name the text.
    /// </summary>
    internal class Tea2CaptionCTree : CTree
    {
        private readonly SymmetricCrypto _sc;
        private readonly System.Threading.Lock _lockObj = new System.Threading.Lock();

        public Tea2CaptionCTree(string path, SymmetricCrypto sc) : base(CTreeAddressing.x32bit, path, "0123456789", 1000000, 1000000, true)
        {
            _sc = sc;
        }

        public void Set(string kind, string key1, string value) => SetText(MakeKey(kind, key1), value);

        public void Set(string kind, string key1, string key2, string value) => SetText(MakeKey(kind, key1, key2), value);

        public void Set(string kind, string key1, string key2, string key3, string value) => SetText(MakeKey(kind, key1, key2, key3), value);

        /// <summary>
        /// Null when the tree has no text for the codes.
        /// </summary>
        public string? Get(string kind, params object[] keys)
        {
            using (_lockObj.EnterScope())
            {
                var bValue = GetInternal(MakeKey(kind, keys.Select(k => k.ToString()!).ToArray()));
                return bValue == null ? null : Encoding.UTF8.GetString(_sc.Decrypt(bValue));
            }
        }

        /// <summary>
        /// The lock stays held until StopBulk, which must run on the same thread.
        /// </summary>
        public void StartBulk()
        {
            _lockObj.Enter();
            StartBulkInternal();
        }

        public void StopBulk()
        {
            StopBulkInternal();
            _lockObj.Exit();
        }

        private void SetText(string key, string value)
        {
            SetInternal(key, _sc.EncryptBulk(Encoding.UTF8.GetBytes(value)));
        }

        private static string MakeKey(string kind, params string[] keys)
        {
            return (kind + "_" + string.Join("_", keys)).ToLower();
        }
    }
}
