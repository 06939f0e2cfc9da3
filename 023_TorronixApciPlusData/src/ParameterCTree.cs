using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Data
{
    /// <summary>
    /// The parameter data definitions of the database that are split out of memory, encrypted.
    /// </summary>
    internal class ParameterCTree : CTree
    {
        private readonly SymmetricCrypto _sc;

        public ParameterCTree(string path, SymmetricCrypto sc) : base(CTreeAddressing.x32bit, path, "0123456789", 1000000, 1000000, true)
        {
            _sc = sc;
        }
    }
}
