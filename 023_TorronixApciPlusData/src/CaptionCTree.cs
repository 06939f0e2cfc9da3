/*
 * Stores caption strings in a CTree under lowercased keys, so lookups ignore case. Values are
 * UTF-8 encoded and encrypted with the given SymmetricCrypto before storing, and decrypted on
 * reading. A lock serializes Get calls, and StartBulk holds that same lock until StopBulk, so
 * reads on other threads wait during a bulk load.
 */
using System.Text;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data
{
    internal class CaptionCTree : CTree
    {
        private readonly SymmetricCrypto _sc;
        private readonly System.Threading.Lock _lockObj = new System.Threading.Lock();

        public CaptionCTree(string path, SymmetricCrypto sc) : base(CTreeAddressing.x32bit, path, "0123456789", 1000000, 1000000, true)
        {
            _sc = sc;
        }

        public void Set(string key, string value)
        {
            var bValue = Encoding.UTF8.GetBytes(value);
            var bValueEnc = _sc.EncryptBulk(bValue);

            SetInternal(key.ToLower(), bValueEnc);
        }

        public string Get(string key)
        {
            using (_lockObj.EnterScope())
            {

                var bValue = GetInternal(key.ToLower());

                if (bValue != null)
                {
                    var decryptedValue = _sc.Decrypt(bValue);

                    return Encoding.UTF8.GetString(decryptedValue);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// StopBulk must run on the thread that called StartBulk, since a Lock can be exited only
        /// by the thread that holds it.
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
    }
}
