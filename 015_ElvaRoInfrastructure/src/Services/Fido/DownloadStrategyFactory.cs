/*
 * Chooses a download strategy for each file and splits batched file-information requests across
 * those strategies. Strategies are chosen by testing the file id and destination name in a fixed
 * order. The order is: a 32-hex-digit id, then a map, then firmware checked against the non-map
 * cache, then an absolute URL, with REST as the fallback. GetFileInformation groups the inputs the
 * same way, calls each strategy once per non-empty group and concatenates the results.
 */
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Interfaces.Fido;
using System.Text.RegularExpressions;

namespace ElvaRo.Infrastructure.Services.Fido;

internal class DownloadStrategyFactory : IDownloadStrategyFactory
{
    private readonly IDownloadStrategy soapStrategy;
    private readonly IDownloadStrategy restStrategy;
    private readonly IDownloadStrategy cachedMapStrategy;
    private readonly ICachedNonMapDownloadStrategy cachedNonMapStrategy;
    private readonly IDownloadStrategy urlDownloadStrategy;
    /// <summary>
    /// Matches exactly 32 hexadecimal characters with nothing else, for example
    /// "0123456789abcdef0123456789ABCDEF".
    /// </summary>
    private static readonly Regex fidoRegex = new Regex(@"^[a-fA-F0-9]{32}$", RegexOptions.Compiled);
    private static readonly string zipExtension = ".zip";
    private static readonly string mapExtension = ".map";
    private static readonly string firmwareExtension = @".fmw";

    public DownloadStrategyFactory(ISoapDownloadStrategy soapStrategy, IRestDownloadStrategy restStrategy,
        ICachedMapDownloadStrategy cachedMapStrategy, ICachedNonMapDownloadStrategy cachedNonMapStrategy, IUrlDownloadStrategy urlDownloadStrategy)
    {
        ArgumentNullException.ThrowIfNull(soapStrategy);
        ArgumentNullException.ThrowIfNull(restStrategy);
        ArgumentNullException.ThrowIfNull(cachedMapStrategy);
        ArgumentNullException.ThrowIfNull(cachedNonMapStrategy);
        ArgumentNullException.ThrowIfNull(urlDownloadStrategy);

        this.soapStrategy = soapStrategy;
        this.restStrategy = restStrategy;
        this.cachedMapStrategy = cachedMapStrategy;
        this.cachedNonMapStrategy = cachedNonMapStrategy;
        this.urlDownloadStrategy = urlDownloadStrategy;
    }

    /// <summary>
    /// Order matters: the first test that passes wins. Firmware only goes to the cached strategy
    /// when that strategy reports the id as cached, and otherwise falls to REST. The URL test here
    /// reads DownloadUrl, not the id.
    /// </summary>
    public IDownloadStrategy Create(FidoFile fidoFile)
    {
        if (IsFidoId(fidoFile.Id))
        {
            return this.soapStrategy;
        }

        if (IsMap(fidoFile.Id, fidoFile.DestinationName))
        {
            return this.cachedMapStrategy;
        }

        if (IsFirmware(fidoFile.Id))
        {
            if (this.cachedNonMapStrategy.IsFileCached(fidoFile.Id))
            {
                return this.cachedNonMapStrategy;
            }
            else
            {
                return this.restStrategy;
            }
        }

        if (IsUrl(fidoFile.DownloadUrl))
        {
            return urlDownloadStrategy;
        }

        return this.restStrategy;
    }

    private static bool IsUrl(string url)
    {
        return !string.IsNullOrWhiteSpace(url) && Uri.TryCreate(url, UriKind.Absolute, out Uri _);
    }

    private static bool IsFidoId(string fidoId)
    {
        return !string.IsNullOrWhiteSpace(fidoId) && fidoRegex.IsMatch(fidoId);
    }

    private static bool IsFirmware(string fileId)
    {
        return !string.IsNullOrWhiteSpace(fileId) &&
            string.Compare(Path.GetExtension(fileId), firmwareExtension, StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Either the id itself has a .map extension, or it is a .zip whose base name matches a .map
    /// destination. For example, "Europe.zip" with destination "europe.map" is a map, while
    /// "Europe.zip" with "asia.map" or "Europe.bin" is not.
    /// </summary>
    private static bool IsMap(string fileId, string destinationName)
    {
        if (string.IsNullOrWhiteSpace(fileId))
        {
            return false;
        }

        var fileExtension = Path.GetExtension(fileId);
        var fileName = Path.GetFileNameWithoutExtension(fileId);

        var isMapFile = string.Compare(fileExtension, mapExtension, StringComparison.OrdinalIgnoreCase) == 0;
        if (isMapFile)
        {
            return true;
        }

        if (string.IsNullOrWhiteSpace(destinationName))
        {
            return false;
        }

        var destinationFileName = Path.GetFileNameWithoutExtension(destinationName);
        var destinationFileExtension = Path.GetExtension(destinationName);

        var isMapFileName = string.Compare(fileName, destinationFileName, StringComparison.OrdinalIgnoreCase) == 0;
        var isZipFile = string.Compare(fileExtension, zipExtension, StringComparison.OrdinalIgnoreCase) == 0;
        var hasMapExtension = string.Compare(destinationFileExtension, mapExtension, StringComparison.OrdinalIgnoreCase) == 0;

        return isMapFileName && isZipFile && hasMapExtension;
    }

    public IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds)
    {
        var fileEntries = new List<FidoFile>(fileIds.Count());

        // An id can pass more than one test, so maps are kept out of the URL group; Except below
        // removes each group from the remaining set.
        var soapFileIds = fileIds.Where(x => IsFidoId(x.FileIdentifier)).ToList();

        var zippedMapFileIds = fileIds.Where(x => IsMap(x.FileIdentifier, x.DestinationName)).ToList();
        // Unlike Create, the URL group tests the FileIdentifier itself.
        var urlFileIds = fileIds.Except(zippedMapFileIds).Where(x => IsUrl(x.FileIdentifier)).ToList();

        // Except compares with the elements' default equality and yields distinct items, so
        // repeated entries collapse here and in the groups built from this list. The SOAP and map
        // groups keep duplicates.
        var remainingFileIds = fileIds.Except(soapFileIds)
            .Except(zippedMapFileIds)
            .Except(urlFileIds)
            .ToList();

        var firmwareIds = remainingFileIds.Where(x => IsFirmware(x.FileIdentifier)).ToList();
        // Firmware is split by cache state so cached files are read locally and the rest are
        // fetched through REST.
        var cachedFirmwareIds = firmwareIds.Where(x => cachedNonMapStrategy.IsFileCached(x.FileIdentifier)).ToList();

        var uncachedFirmwareIds = firmwareIds.Except(cachedFirmwareIds).ToList();
        // Firmware is taken out so the REST call below receives only non-firmware leftovers.
        remainingFileIds = remainingFileIds.Except(firmwareIds).ToList();

        // Results are appended group by group, so the returned order follows strategy order rather
        // than input order.
        if (soapFileIds.Any())
        {
            fileEntries.AddRange(soapStrategy.GetFileInformation(soapFileIds));
        }

        if (remainingFileIds.Any())
        {
            fileEntries.AddRange(restStrategy.GetFileInformation(remainingFileIds));
        }

        if (urlFileIds.Any())
        {
            fileEntries.AddRange(urlDownloadStrategy.GetFileInformation(urlFileIds));
        }

        if (zippedMapFileIds.Any())
        {
            fileEntries.AddRange(cachedMapStrategy.GetFileInformation(zippedMapFileIds));
        }

        if (cachedFirmwareIds.Any())
        {
            fileEntries.AddRange(cachedNonMapStrategy.GetFileInformation(cachedFirmwareIds));
        }

        if (uncachedFirmwareIds.Any())
        {
            // Uncached firmware goes through REST in a separate call from the other remaining ids.
            fileEntries.AddRange(restStrategy.GetFileInformation(uncachedFirmwareIds));
        }

        return fileEntries;
    }
}
