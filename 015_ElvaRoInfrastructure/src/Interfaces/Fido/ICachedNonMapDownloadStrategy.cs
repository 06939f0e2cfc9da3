/*
 * A download strategy that can also check its cache by file id alone.
 */
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;

namespace ElvaRo.Infrastructure.Interfaces.Fido;

internal interface ICachedNonMapDownloadStrategy : IDownloadStrategy
{
    bool IsFileCached(string fileId);
}
