/*
 * Downloads, deletes, writes and looks up files in a flat storage folder, reporting progress as Rx
 * observables of percent. For a download batch, the strategy factory first supplies size, checksum
 * and URL for every requested id, and the sizes are summed into one total. Each file then gets its
 * own strategy: cached files only count toward progress, and others are streamed into a ".part"
 * file, checked, and moved to their final name. A local Report closure holds the running byte
 * count and last percent for the whole batch, so every file's reads move one shared progress
 * value.
 */
using System.Reactive.Linq;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Infrastructure.Domain.Fido;
using ElvaRo.Infrastructure.Interfaces.Fido;

namespace ElvaRo.Infrastructure.Services.Fido;

/// <summary>
/// Downloads files through the strategy the factory picks per file, resuming a partial download
/// and checking size and checksum; progress is reported in percent of all bytes of the batch.
/// </summary>
internal class FidoService : IFidoService
{
    /// <summary>
    /// Bytes land in target + ".part" until size or checksum is verified, so the target name only
    /// ever holds a checked file.
    /// </summary>
    private const string PartialExtension = ".part";
    /// <summary>
    /// Upper bound of one read; each read is further capped by the bytes the file still needs.
    /// </summary>
    private const int BufferSize = 81920;

    private readonly IDownloadStrategyFactory downloadStrategyFactory;
    private readonly DownloadOptions downloadOptions;
    private readonly ILogService logService;

    public FidoService(IDownloadStrategyFactory downloadStrategyFactory, DownloadOptions downloadOptions, ILogService logService)
    {
        ArgumentNullException.ThrowIfNull(downloadStrategyFactory);
        ArgumentNullException.ThrowIfNull(downloadOptions);
        ArgumentNullException.ThrowIfNull(logService);

        this.downloadStrategyFactory = downloadStrategyFactory;
        this.downloadOptions = downloadOptions;
        this.logService = logService;
    }

    /// <summary>
    /// Only the identifier is set here; the factory's GetFileInformation supplies everything else.
    /// </summary>
    public IObservable<uint> DownloadFiles(params string[] fileIdentifiers) =>
        DownloadFiles(fileIdentifiers.Select(id => (IFileInformation)new FileInformation { FileIdentifier = id }).ToArray());

    public IObservable<uint> DownloadFiles(params IFileInformation[] filesInformation) =>
        Observable.Create<uint>(async (observer, cancellationToken) =>
        {
            var fidoFiles = downloadStrategyFactory.GetFileInformation(filesInformation);
            // Ids are compared case-insensitively, and the first requested id without information
            // fails the observable before any progress is emitted.
            var missing = filesInformation.FirstOrDefault(fi => !fidoFiles.Any(f => f.Id.Equals(fi.FileIdentifier, StringComparison.OrdinalIgnoreCase)));
            if (missing is not null)
            {
                throw new FidoException($"No information for file '{missing.FileIdentifier}'.", string.Empty, missing.FileIdentifier);
            }

            // The floor of 1 keeps the division valid when every size is zero; then progress stays
            // 0 until the closing 100.
            long total = Math.Max(1, fidoFiles.Sum(f => f.Size));
            long done = 0;
            uint lastPercent = 0;
            observer.OnNext(0);

            // For example, with total 2000 and done 1500 the value is 75; a value is pushed only
            // when it changes, and Min caps any overshoot at 100.
            void Report(long bytes)
            {
                done += bytes;
                var percent = (uint)Math.Min(100, done * 100 / total);
                if (percent != lastPercent)
                {
                    lastPercent = percent;
                    observer.OnNext(percent);
                }
            }

            foreach (var fidoFile in fidoFiles)
            {
                // Files are handled one at a time in factory order, so an exception in one file
                // stops the rest of the batch.
                var strategy = downloadStrategyFactory.Create(fidoFile);
                if (strategy.IsFileCached(fidoFile))
                {
                    logService.Debug($"File '{fidoFile.Id}' is cached.");
                    Report(fidoFile.Size);
                    continue;
                }

                await DownloadFile(strategy, fidoFile, Report, cancellationToken).ConfigureAwait(false);
            }

            // Ensures subscribers always see 100 before completion, for example when every size
            // was zero.
            if (lastPercent != 100)
            {
                observer.OnNext(100);
            }

            observer.OnCompleted();
        });

    private async Task DownloadFile(IDownloadStrategy strategy, FidoFile fidoFile, Action<long> report, CancellationToken cancellationToken)
    {
        var storageFolder = strategy.StorageFolder;
        storageFolder.Create();
        // A non-blank destination name wins over the id as the stored file name.
        var target = Path.Combine(storageFolder.FullName, ToFileName(string.IsNullOrWhiteSpace(fidoFile.DestinationName) ? fidoFile.Id : fidoFile.DestinationName));
        var partial = target + PartialExtension;

        // A partial file from an earlier attempt is continued from its length.
        var resumeByte = File.Exists(partial) ? new FileInfo(partial).Length : 0;
        // A partial file at least as long as the expected size has nothing left to read, so it is
        // discarded and the download restarts; for example, size 100 with 100 bytes on disk gives
        // resume 0.
        if (resumeByte >= fidoFile.Size)
        {
            File.Delete(partial);
            resumeByte = 0;
        }

        // Bytes already on disk count toward progress before the first read.
        report(resumeByte);
        logService.Info($"Downloading '{fidoFile.Id}' ({fidoFile.Size} bytes) from byte {resumeByte}.");

        using (var httpClient = new HttpClient { Timeout = downloadOptions.Timeout })
        using (var source = strategy.GetDownloadStream((int)resumeByte, fidoFile.Id, httpClient, fidoFile.DownloadUrl))
        using (var destination = new FileStream(partial, resumeByte > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
        {
            // Only the file's remaining bytes are read: what follows them (an MTOM reply's closing boundary) is no part of it.
            var buffer = new byte[BufferSize];
            // Starting from the resume point, the loop stops once remaining reaches 0 or the
            // source ends early.
            var remaining = fidoFile.Size - resumeByte;
            int read;
            while (remaining > 0 && (read = await source.ReadAsync(buffer.AsMemory(0, (int)Math.Min(BufferSize, remaining)), cancellationToken).ConfigureAwait(false)) > 0)
            {
                remaining -= read;
                await destination.WriteAsync(buffer.AsMemory(0, read), cancellationToken).ConfigureAwait(false);
                report(read);
            }
        }

        bool isValid;
        using (var downloaded = File.OpenRead(partial))
        {
            // With a CRC32, the strategy checks the content; without one, only the length is
            // compared.
            isValid = fidoFile.Crc32Checksum.HasValue
                ? strategy.IsChecksumValid(downloaded, fidoFile.Size, fidoFile.Crc32Checksum)
                : downloaded.Length == fidoFile.Size;
        }

        if (!isValid)
        {
            // A failed check removes the partial file, so the next attempt starts from byte 0.
            File.Delete(partial);
            throw new FidoException($"Downloaded file '{fidoFile.Id}' does not match its size or checksum.", string.Empty, fidoFile.Id);
        }

        // An existing file under the target name is overwritten.
        File.Move(partial, target, true);
        logService.Info($"Downloaded '{fidoFile.Id}' to '{target}'.");
    }

    public IObservable<uint> DeleteFiles(params string[] fileIdentifiers) =>
        Observable.Create<uint>(observer =>
        {
            for (var i = 0; i < fileIdentifiers.Length; i++)
            {
                foreach (var file in FindFiles(fileIdentifiers[i]))
                {
                    file.Delete();
                }

                // Progress counts ids, not bytes: 3 ids give 33, 66 and 100, while an empty array
                // only completes.
                observer.OnNext((uint)((i + 1) * 100 / fileIdentifiers.Length));
            }

            observer.OnCompleted();
            return System.Reactive.Disposables.Disposable.Empty;
        });

    /// <summary>
    /// The text goes straight to the flattened name, replacing any existing file, with no strategy
    /// or partial file involved.
    /// </summary>
    public IObservable<uint> WriteFile(string fileIdentifier, string content) =>
        Observable.Create<uint>(async (observer, cancellationToken) =>
        {
            downloadOptions.StorageDirectory.Create();
            var path = Path.Combine(downloadOptions.StorageDirectory.FullName, ToFileName(fileIdentifier));
            await File.WriteAllTextAsync(path, content, cancellationToken).ConfigureAwait(false);
            observer.OnNext(100);
            observer.OnCompleted();
        });

    public FileInfo GetFileInfo(string fileIdentifier) =>
        FindFiles(fileIdentifier).FirstOrDefault()
        ?? throw new FidoFileNotFoundException(fileIdentifier, downloadOptions.StorageDirectory);

    /// <summary>
    /// The FidoFile with size 0 and no checksum only serves to choose a strategy; that strategy
    /// opens the stream.
    /// </summary>
    public Stream GetFile(string fileIdentifier, string? destinationName) =>
        downloadStrategyFactory.Create(new FidoFile(fileIdentifier, 0, null, destinationName))
                               .GetFileStream(fileIdentifier, destinationName!);

    /// <summary>
    /// The file stored under the id or name itself (see <see cref="ToFileName"/>), if there is one.
    /// </summary>
    private IEnumerable<FileInfo> FindFiles(string fileIdentifier) =>
        new[] { new FileInfo(Path.Combine(downloadOptions.StorageDirectory.FullName, ToFileName(fileIdentifier))) }.Where(file => file.Exists);

    /// <summary>
    /// Path separators in an id become '_', so every file lies flat in the storage folder.
    /// </summary>
    private static string ToFileName(string fileIdentifier) => fileIdentifier.Replace('\\', '_').Replace('/', '_');
}
