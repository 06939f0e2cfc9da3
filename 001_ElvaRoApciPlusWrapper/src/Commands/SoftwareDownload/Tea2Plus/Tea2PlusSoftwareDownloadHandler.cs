using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;

/// <summary>
/// Runs a TEA2+ software download: the request is mapped onto the library's download command, whose
/// progress reports and results are mapped onto the responses.
/// </summary>
internal class Tea2PlusSoftwareDownloadHandler : RequestHandlerBase<Tea2PlusSoftwareDownloadRequest, ITea2PlusSoftwareDownloadResponse>
{
    public Tea2PlusSoftwareDownloadHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusSoftwareDownloadResponse>> Handle(Tea2PlusSoftwareDownloadRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var softwareDownload = MapperService.Map<Tea2PlusSoftwareDownload>(request);

        return await Task.FromResult(FromApciPlusAsync<SoftwareDownloadProgress, ISoftwareDownloadResults>(
            (progress, ct) => softwareDownload.ExecuteAsync(progress, ct), cancellationToken));
    }
}
