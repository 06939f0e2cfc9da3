/*
 * Serves map files from a local cache of zip archives instead of downloading them. A requested map
 * is read from a .map file in the storage folder; if that file is missing, the entry is first
 * extracted from the zip that shares the map's base name, so later requests reuse the extracted
 * file. Sizes come from the uncompressed length of the zip entry, so GetFileInformation can report
 * sizes without extracting anything. Every path is resolved through GetPathInStorageFolder, which
 * rejects names that resolve outside the storage folder.
 */
using System.IO.Compression;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ElvaRo.Infrastructure.Interfaces.Fido;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class CachedMapDownloadStrategy : CachedDownloadStrategyBase, ICachedMapDownloadStrategy
{
    /// <summary>
    /// Relative path under the cache base directory, written with Windows separators.
    /// </summary>
    private const string mapsFolder  = @"Tech Tool\Waf\VoSS\Maps\Delivery";
    private const string mapExtension = ".map";
    private const string zipExtension = ".zip";

    protected override string CacheFolder => mapsFolder;

    protected override string CachedFileExtension => mapExtension;

    public CachedMapDownloadStrategy(DownloadOptions downloadOptions, ILogService logger, ICrc32Service crc32Service) : base(downloadOptions, logger, crc32Service)
    {
    }

    /// <summary>
    /// Files in this strategy come from the local cache, so this always throws ProdComException.
    /// </summary>
    public override Stream GetDownloadStream(int resumeByte, string fileId, HttpClient httpClient, string url)
    {
        throw new ProdComException("Error on FIDO service flow, GetDownloadStream should not be called for CachedMapDownloadStrategy");
    }

    /// <summary>
    /// Builds one FidoFile per input, in input order, with no value for the third constructor
    /// argument. A missing zip entry throws FidoFileNotFoundException and aborts the whole list.
    /// </summary>
    public override IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds)
    {
        List<FidoFile> fidoFiles = new(fileIds.Count);

        foreach (IFileInformation fileInformation in fileIds)
        {
            long fileSize     = GetFileSize(fileInformation.FileIdentifier, fileInformation.DestinationName);
            FidoFile fidoFile = new FidoFile(fileInformation.FileIdentifier, fileSize, null, fileInformation.DestinationName);
            fidoFiles.Add(fidoFile);
        }

        return fidoFiles;
    }

    /// <summary>
    /// For fileId "x.map" this reads "x.zip" and writes "x.map" in the storage folder. The entry
    /// named destinationName is extracted, not an entry named after fileId.
    /// </summary>
    public override Stream GetFileStream(string fileId, string destinationName)
    {
        string zipSourceFile = GetPathInStorageFolder(ConvertExtentionToZip(fileId));
        string cachedMap     = GetPathInStorageFolder(Path.ChangeExtension(fileId, mapExtension));
        // The existence check comes first because ExtractToFile, called without overwrite, throws
        // if the target file already exists.
        if (File.Exists(cachedMap))
        {
            return File.OpenRead(cachedMap);
        }

        using ZipArchive zipArchive = ZipFile.OpenRead(zipSourceFile);
        (zipArchive.GetEntry(destinationName) ?? throw new FidoFileNotFoundException(destinationName, new DirectoryInfo(zipSourceFile))).ExtractToFile(cachedMap);
        return File.OpenRead(cachedMap);
    }

    /// <summary>
    /// A fileId ending in .map (case-insensitive) is looked up as an entry of that exact name
    /// inside the zip with the same base name; for "x.map" that is entry "x.map" in "x.zip". Any
    /// other fileId is taken as the zip itself, and destinationName is the entry.
    /// </summary>
    public override long GetFileSize(string fileId, string destinationName)
    {
        if (string.Compare(Path.GetExtension(fileId), mapExtension, StringComparison.OrdinalIgnoreCase) == 0)
        {
            string zipSourceFile = ConvertExtentionToZip(fileId);
            return GetZipUncompressedSize(zipSourceFile, fileId);
        }

        return GetZipUncompressedSize(fileId, destinationName);
    }

    private static string ConvertExtentionToZip(string fileId)
    {
        return Path.ChangeExtension(fileId, zipExtension);
    }

    /// <summary>
    /// Resolves a name against the storage folder and throws FidoFileNotFoundException if the
    /// result leaves it. For "..\other.zip", the relative path starts with "..\", so the call
    /// throws. A name on another drive comes back from GetRelativePath as a rooted path and is
    /// rejected too.
    /// </summary>
    private string GetPathInStorageFolder(string name)
    {
        string basePath = Path.GetFullPath(this.StorageFolder.FullName);
        string fullPath = Path.GetFullPath(Path.Combine(basePath, name));
        string relative = Path.GetRelativePath(basePath, fullPath);
        if (relative == ".."
            || relative.StartsWith(".." + Path.DirectorySeparatorChar, StringComparison.Ordinal)
            || relative.StartsWith(".." + Path.AltDirectorySeparatorChar, StringComparison.Ordinal)
            || Path.IsPathRooted(relative))
        {
            throw new FidoFileNotFoundException(name, this.StorageFolder);
        }

        return fullPath;
    }

    /// <summary>
    /// The returned length is the entry's uncompressed size, not the compressed size on disk.
    /// </summary>
    private long GetZipUncompressedSize(string zipName, string uncompressedFileName)
    {
        string zipSource = GetPathInStorageFolder(zipName);
        using ZipArchive zipArchive = ZipFile.OpenRead(zipSource);
        var entry = zipArchive.GetEntry(uncompressedFileName) ?? throw new FidoFileNotFoundException(uncompressedFileName, new DirectoryInfo(zipSource));
        return entry.Length;
    }

    private ZipArchiveEntry GetZipArchiveEntry(string fileId, string destinationName)
    {
        string zipSource = GetPathInStorageFolder(fileId);
        using ZipArchive zipArchive = ZipFile.OpenRead(zipSource);
        return zipArchive.GetEntry(destinationName) ?? throw new FidoFileNotFoundException(destinationName, new DirectoryInfo(zipSource));
    }
}
