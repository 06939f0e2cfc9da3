/*
 * Locates cached downloads in a subfolder of the configured cache base directory, which each
 * subclass names through CacheFolder, and checks whether a file exists there by its bare file
 * name.
 */
using System.IO.Compression;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ElvaRo.Infrastructure.Interfaces.Fido;

namespace ElvaRo.Infrastructure.Services.Fido;

internal abstract class CachedDownloadStrategyBase : DownloadStrategyBase
{
    protected abstract string CacheFolder { get; }

    protected abstract string CachedFileExtension { get; }

    protected CachedDownloadStrategyBase(DownloadOptions downloadOptions, ILogService logger, ICrc32Service crc32Service) : base(downloadOptions, logger, crc32Service)
    {
        // CacheFolder is a virtual call made before any derived constructor body runs, so an
        // override must return a value that needs no derived-class field.
        this.StorageFolder = new DirectoryInfo(Path.Combine(downloadOptions.CacheBaseDirectory.FullName, CacheFolder));
    }

    public bool IsFileCached(string fileId)
    {
        return StorageFolder.Exists && File.Exists(Path.Combine(StorageFolder.FullName, Path.GetFileName(fileId)));
    }

    /// <summary>
    /// This overload reports every FidoFile as cached without touching the disk; only the string
    /// overload checks the folder.
    /// </summary>
    public override bool IsFileCached(FidoFile fidoFile) => true;
}
