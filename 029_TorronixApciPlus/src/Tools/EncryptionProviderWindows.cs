using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;
using Torronix.ApciPlus.Shared;

namespace Torronix.ApciPlus.Tools;

/// <summary>
/// The Windows encryption provider (ServiceCollectionExtensionsWindows registers it with
/// ApciPlusOptions.EncryptionProviderContainerName): the same RSA key pair as
/// <see cref="EncryptionProvider"/>, but PersistAsync stores it in the named key container of the
/// machine key store, RestorePersistedAsync reads it back and DeletePersisted removes the container.
/// </summary>
[SupportedOSPlatform("windows")]
internal class EncryptionProviderWindows : IEncryptionProvider
{
    private readonly string containerName;
    private readonly Lock lockObject = new();
    private AsymmetricCrypto crypto = new();

    public EncryptionProviderWindows(string containerName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(containerName);
        this.containerName = containerName;
    }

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

    public Task PersistAsync()
    {
        byte[] blob;
        using (lockObject.EnterScope())
        {
            blob = crypto.ExportCspBlob(true);
        }
        using var rsa = new RSACryptoServiceProvider(Parameters(CspProviderFlags.UseMachineKeyStore)) { PersistKeyInCsp = true };
        rsa.ImportCspBlob(blob);
        return Task.CompletedTask;
    }

    public Task RestorePersistedAsync()
    {
        byte[] blob;
        try
        {
            using var rsa = new RSACryptoServiceProvider(Parameters(CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey));
            blob = rsa.ExportCspBlob(true);
        }
        catch (CryptographicException)
        {
            // No key stored under the container name yet.
            return Task.CompletedTask;
        }
        using (lockObject.EnterScope())
        {
            crypto = new AsymmetricCrypto(blob);
        }
        return Task.CompletedTask;
    }

    public void DeletePersisted()
    {
        try
        {
            using var rsa = new RSACryptoServiceProvider(Parameters(CspProviderFlags.UseMachineKeyStore | CspProviderFlags.UseExistingKey)) { PersistKeyInCsp = false };
            rsa.Clear();
        }
        catch (CryptographicException)
        {
            // Nothing stored under the container name.
        }
    }

    private CspParameters Parameters(CspProviderFlags flags) => new() { KeyContainerName = containerName, Flags = flags };
}
