using System.Text;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Tools;

/// <summary>
/// The portable encryption provider: one RSA key pair (AsymmetricCrypto, OAEP) whose public key is
/// handed out as seed. PersistAsync stores the pair in a file under the local application data
/// folder, RestorePersistedAsync reads it back and DeletePersisted removes the file.
/// </summary>
internal class EncryptionProvider : IEncryptionProvider
{
    private static readonly string PersistedKeyPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ApciPlus", "encryption-provider.key");

    private readonly Lock lockObject = new();
    private AsymmetricCrypto crypto = new();

    public byte[] CreateNew()
    {
        using (lockObject.EnterScope())
        {
            crypto = new AsymmetricCrypto();
            return crypto.ExportCspBlob(false);
        }
    }

    public byte[] GetPublicKeyAsBlob()
    {
        using (lockObject.EnterScope())
        {
            return crypto.ExportCspBlob(false);
        }
    }

    public byte[] Decrypt(byte[] data)
    {
        using (lockObject.EnterScope())
        {
            return crypto.Decrypt(data);
        }
    }

    /// <summary>
    /// The text is the Base64 of the encrypted UTF-8 text.
    /// </summary>
    public string Decrypt(string xml)
    {
        return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(xml)));
    }

    public byte[] Encrypt(byte[] data)
    {
        using (lockObject.EnterScope())
        {
            return crypto.Encrypt(data);
        }
    }

    public virtual async Task PersistAsync()
    {
        byte[] blob = ExportKeyPair();
        Directory.CreateDirectory(Path.GetDirectoryName(PersistedKeyPath)!);
        await File.WriteAllBytesAsync(PersistedKeyPath, blob).ConfigureAwait(false);
    }

    public virtual async Task RestorePersistedAsync()
    {
        if (!File.Exists(PersistedKeyPath))
            return;
        ImportKeyPair(await File.ReadAllBytesAsync(PersistedKeyPath).ConfigureAwait(false));
    }

    public virtual void DeletePersisted()
    {
        File.Delete(PersistedKeyPath);
    }

    /// <summary>
    /// The key pair, private part included, as a CSP blob.
    /// </summary>
    protected byte[] ExportKeyPair()
    {
        using (lockObject.EnterScope())
        {
            return crypto.ExportCspBlob(true);
        }
    }

    protected void ImportKeyPair(byte[] blob)
    {
        using (lockObject.EnterScope())
        {
            crypto = new AsymmetricCrypto(blob);
        }
    }
}
