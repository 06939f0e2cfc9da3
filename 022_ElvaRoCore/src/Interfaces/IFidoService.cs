using ElvaRo.Core.ValueObjects.FileAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Files held by the file distribution (FIDO) service and their local copies. The observables
/// report progress in percent.
/// </summary>
public interface IFidoService
{
    IObservable<uint> DownloadFiles(params string[] fileIdentifiers);

    IObservable<uint> DownloadFiles(params IFileInformation[] filesInformation);

    IObservable<uint> DeleteFiles(params string[] fileIdentifiers);

    IObservable<uint> WriteFile(string fileIdentifier, string content);

    /// <summary>
    /// The local file of a downloaded file.
    /// </summary>
    FileInfo GetFileInfo(string fileIdentifier);

    /// <summary>
    /// Opens a downloaded file; the caller owns the stream.
    /// </summary>
    Stream GetFile(string fileIdentifier, string? destinationName);
}
