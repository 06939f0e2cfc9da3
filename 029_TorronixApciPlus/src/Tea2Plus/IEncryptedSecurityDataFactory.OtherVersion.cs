/*
 * Factory that creates encrypted security data from an encrypted XML string.
 */
namespace Torronix.ApciPlus.Tea2Plus;

public interface IEncryptedSecurityDataFactory
{
    EncryptedSecurityData Create(string encryptedXml);
}
