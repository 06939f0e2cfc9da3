using System.Runtime.Versioning;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.Tools;

/// <summary>
/// The Windows encryption provider (ServiceCollectionExtensionsWindows registers it with
/// ApciPlusOptions.EncryptionProviderContainerName): the RSA key pair of
/// <see cref="EncryptionProvider"/>, but PersistAsync stores it in the named key container of the
/// machine key store, RestorePersistedAsync reads it back and DeletePersisted removes the container.
/// </summary>
[SupportedOSPlatform("windows")]
internal class EncryptionProviderWindows : EncryptionProvider
{
    private readonly string containerName;

    public EncryptionProviderWindows(string containerName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(containerName);
        this.containerName = containerName;
    }

    public override Task PersistAsync()
    {
        byte[] blob = ExportKeyPair();
        using var rsa = new RSACryptoServiceProvider(Parameters(CspProviderFlags.UseMachineKeyStore)) { PersistKeyInCsp = true };
        rsa.ImportCspBlob(blob);
        return Task.CompletedTask;
    }

    public override Task RestorePersistedAsync()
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
        ImportKeyPair(blob);
        return Task.CompletedTask;
    }

    public override void DeletePersisted()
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
