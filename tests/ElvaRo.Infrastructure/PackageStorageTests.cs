/*
 * Checks that PackageManagerService, during construction, removes a stored package folder when the
 * platform key cannot unwrap its keys. ChangedKey throws on every key request. The constructor's
 * other dependencies, which the test does not check, come from Any.
 */
using System.Security.Cryptography;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Services;
using ElvaRo.Infrastructure.Services.Logging;
using Tests.ActorModel;
using Xunit;

namespace Tests.Infrastructure;

public class PackageStorageTests
{
    /// <summary>A platform key that cannot unwrap the stored AES key, e.g. after a key change.</summary>
    private sealed class ChangedKey : IPlatformKeyProvider
    {
        /// <summary>
        /// Every call throws, so every attempt to open a stored key fails.
        /// </summary>
        public CngKey GetOrCreateKey(string keyName) => throw new CryptographicException("The parameter is incorrect.");
    }

    /// <summary>
    /// Casts whatever ConnectCompletesTests.Device.Create returns for type T.
    /// </summary>
    private static T Any<T>() => (T)ConnectCompletesTests.Device.Create(typeof(T));

    [Fact]
    public void Startup_DeletesAStoredPackage_WhoseKeysTheChangedPlatformKeyCannotUnwrap()
    {
        var work = Directory.CreateTempSubdirectory("package-storage-");
        try
        {
            var chassis = Directory.CreateDirectory(Path.Combine(work.FullName, "PackageStorage", "FH-123456"));
            // The chassis-named folder with a 600-byte index.json sits under PackageStorage,
            // inside the storage directory the download options point at.
            File.WriteAllBytes(Path.Combine(chassis.FullName, "index.json"), new byte[600]);

            _ = new PackageManagerService(Any<IOffiserService>(), Any<IFidoService>(), Any<IEdgeServiceFactory>(), Any<IMapperService>(),
                new LogService(), Any<ISerializer>(), new DownloadOptions { StorageDirectory = work }, new ChangedKey());

            // Nothing is called after the constructor, so the folder must be gone by the end of
            // construction.
            Assert.False(chassis.Exists);
        }
        finally
        {
            work.Delete(recursive: true);
        }
    }
}
