/*
 * Offline preparation result: the file to fetch, any per-chassis errors, and the package id.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class PrepareOfflineResponse
{
    public FileResponse FileResponse { get; set; }

    public IReadOnlyList<ErrorResponse> Errors { get; set; }

    public Guid OffiserPackageId { get; set; }
}
