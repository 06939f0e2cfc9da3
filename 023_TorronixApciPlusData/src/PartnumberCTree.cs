using System.Text.Json;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Data.Json;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// The part numbers of the database that are not held in memory (DatabaseMetadata.PartNumberDict),
    /// as encrypted JSON under the part number.
    /// </summary>
    internal class PartnumberCTree : CTree
    {
        private readonly SymmetricCrypto _sc;
        private readonly System.Threading.Lock _lockObj = new System.Threading.Lock();

        public PartnumberCTree(string path, SymmetricCrypto sc, TEACoreContext teaCoreContext) : base(CTreeAddressing.x32bit, path, "0123456789", 1000000, 1000000, true)
        {
            _sc = sc;
        }

        /// <summary>
        /// Null for a part number the tree does not hold.
        /// </summary>
        public PartNumber? Get(string partNumber)
        {
            using (_lockObj.EnterScope())
            {
                var bValue = GetInternal(partNumber.ToLower());
                return bValue == null ? null : (PartNumber?)JsonSerializer.Deserialize(_sc.Decrypt(bValue), typeof(PartNumber), new DatabaseMetadataJsonContext());
            }
        }
    }
}
