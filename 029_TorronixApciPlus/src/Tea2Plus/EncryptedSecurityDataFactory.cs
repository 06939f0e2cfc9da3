/*
 * Creates EncryptedSecurityData from encrypted XML using the one IEncryptionProvider given at
 * construction. This lets callers reach the internal constructor through
 * IEncryptedSecurityDataFactory.
 */
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Tea2Plus
{
    internal class EncryptedSecurityDataFactory : IEncryptedSecurityDataFactory
    {
        private readonly IEncryptionProvider encryptionProvider;

        internal EncryptedSecurityDataFactory(IEncryptionProvider encryptionProvider)
        {
            this.encryptionProvider = encryptionProvider;
        }

        public EncryptedSecurityData Create(string encryptedXml)
        {
            return new EncryptedSecurityData(encryptionProvider, encryptedXml);
        }
    }
}
