/*
 * Encryption contract: create, encrypt and decrypt bytes or XML text, export the public key as a
 * blob, and persist, restore or delete stored state.
 */
using System.Threading.Tasks;

namespace Torronix.ApciPlus.Tools;

interface IEncryptionProvider
{
    byte[] CreateNew();
    byte[] Decrypt(byte[] data);
    string Decrypt(string xml);
    byte[] Encrypt(byte[] data);
    byte[] GetPublicKeyAsBlob();

    Task PersistAsync();
    Task RestorePersistedAsync();
    void DeletePersisted();
}
