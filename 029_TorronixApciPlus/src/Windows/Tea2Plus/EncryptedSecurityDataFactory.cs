/*
 * Builds EncryptedSecurityData objects from encrypted XML strings, handing each one the encryption
 * provider given at construction, so callers supply only the text.
 */
using Torronix.ApciPlus.Tea2Plus;

// ReSharper disable once CheckNamespace
namespace Torronix.ApciPlus.Windows.Tea2Plus
{
    internal class EncryptedSecurityDataFactory : IEncryptedSecurityDataFactory
    {
        /// <summary>
        /// Shared by every object that Create returns.
        /// </summary>
        private readonly Tools.IEncryptionProvider encryptionProvider;

        internal EncryptedSecurityDataFactory(Tools.IEncryptionProvider encryptionProvider)
        {
            this.encryptionProvider = encryptionProvider;
        }

        public EncryptedSecurityData Create(string encryptedXml)
        {
            return new EncryptedSecurityData(encryptionProvider, encryptedXml);
        }
    }
}
