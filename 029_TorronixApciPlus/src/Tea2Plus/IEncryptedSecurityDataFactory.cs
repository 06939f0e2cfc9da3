/*
 * Abstraction that turns encrypted XML text into an EncryptedSecurityData.
 */
namespace Torronix.ApciPlus.Tea2Plus
{
    public interface IEncryptedSecurityDataFactory
    {
        EncryptedSecurityData Create(string encryptedXml);
    }
}
