// SovdService.StreamDltLogsAsync writes the DLT log stream through it into files of bounded size.
namespace ElvaRo.Infrastructure.Domain.Sovd;

/// <summary>
/// Writes bytes into a series of files of at most fileSizeLimit bytes each, asking filePathFactory
/// for the path of every new file; the first file is opened on the first write. A limit of zero or
/// less keeps everything in one file.
/// </summary>
internal sealed class RollingFileStream(long fileSizeLimit, Func<string> filePathFactory) : IAsyncDisposable
{
    private FileStream? current;
    private long written;

    public async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
    {
        while (buffer.Length > 0)
        {
            if (current is null || (fileSizeLimit > 0 && written >= fileSizeLimit))
            {
                await RollAsync().ConfigureAwait(false);
            }

            var count = fileSizeLimit > 0 ? (int)Math.Min(buffer.Length, fileSizeLimit - written) : buffer.Length;
            await current!.WriteAsync(buffer[..count], cancellationToken).ConfigureAwait(false);
            written += count;
            buffer = buffer[count..];
        }
    }

    private async Task RollAsync()
    {
        if (current is not null)
        {
            await current.DisposeAsync().ConfigureAwait(false);
        }

        current = new FileStream(filePathFactory(), FileMode.Create, FileAccess.Write, FileShare.Read);
        written = 0;
    }

    public async ValueTask DisposeAsync()
    {
        if (current is not null)
        {
            await current.DisposeAsync().ConfigureAwait(false);
            current = null;
        }
    }
}
