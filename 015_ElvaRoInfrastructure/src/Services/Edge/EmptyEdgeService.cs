using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services.Edge;

/// <summary>
/// Represents a fallback Edge service that returns the response body unchanged.
/// </summary>
internal class EmptyEdgeService : IEdgeService
{
    /// <inheritdoc />
    public string ExecuteQuery(IPackageQuery packageQuery, FileMap fileMap)
    {
        // Used as the catch-all when no other service fits, so the recording is replayed as
        // stored.
        return fileMap.ResponseBody;
    }

    /// <inheritdoc />
    public bool IsMatch(IPackageQuery packageQuery, FileMap fileMap)
    {
        // Always matches, which is what makes this the fallback.
        return true;
    }
}
