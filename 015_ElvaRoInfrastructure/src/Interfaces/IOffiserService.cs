/*
 * Asynchronous calls to prepare offline use, confirm a download and send a usage report; the last
 * two also take a header.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;

namespace ElvaRo.Infrastructure.Interfaces;

internal interface IOffiserService
{
    internal Task<PrepareOfflineResponse> PrepareOffline(PrepareOfflineRequest request);

    internal Task ConfirmDownload(ConfirmDownloadRequest request, IHeader header);

    internal Task SendReport(ReportUsageRequest request, IHeader header);
}
