/*
 * Picks a download strategy for each file and resolves file information for a batch of file
 * references.
 */
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;

namespace ElvaRo.Infrastructure.Interfaces.Fido;

internal interface IDownloadStrategyFactory
{
    IDownloadStrategy Create(FidoFile fidoFile);

    IReadOnlyList<FidoFile> GetFileInformation(IReadOnlyList<IFileInformation> fileIds);
}
