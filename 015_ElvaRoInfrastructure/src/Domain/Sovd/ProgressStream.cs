/*
 * Wraps a readable stream so that each read returning data reports its byte count through a
 * callback, letting callers track how much of the stream has been consumed. Seeking and
 * positioning pass through to the inner stream, while writing and resizing throw. Disposing the
 * wrapper also disposes the inner stream, so the wrapper owns it.
 */
namespace ElvaRo.Infrastructure.Domain.Sovd;

/// <summary>
/// <see cref="Stream"/> decorator that invokes a callback with the number of bytes read.
/// </summary>
internal sealed class ProgressStream : Stream
{
    private readonly Stream inner;
    /// <summary>
    /// Receives the count from each single read, not a running total, so any total must be
    /// accumulated in the callback.
    /// </summary>
    private readonly Action<long> onBytesRead;

    public ProgressStream(Stream inner, Action<long> onBytesRead)
    {
        this.inner = inner;
        this.onBytesRead = onBytesRead;
    }

    public override bool CanRead => inner.CanRead;
    public override bool CanSeek => inner.CanSeek;
    /// <summary>
    /// False regardless of the inner stream, matching Write and SetLength, which throw.
    /// </summary>
    public override bool CanWrite => false;
    public override long Length => inner.Length;
    /// <summary>
    /// Setting Position or seeking moves the inner stream without a callback, so bytes read again
    /// after seeking back are reported again.
    /// </summary>
    public override long Position { get => inner.Position; set => inner.Position = value; }

    public override void Flush() => inner.Flush();

    public override int Read(byte[] buffer, int offset, int count)
    {
        var read = inner.Read(buffer, offset, count);
        // Zero marks the end of the stream and is not reported; the callback runs before the count
        // is returned.
        if (read > 0) { onBytesRead(read); }

        return read;
    }

    public override int Read(Span<byte> buffer)
    {
        var read = inner.Read(buffer);
        if (read > 0) { onBytesRead(read); }

        return read;
    }

    public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        // ConfigureAwait(false) lets the callback run on a thread-pool thread instead of the
        // caller's context.
        var read = await inner.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
        if (read > 0) { onBytesRead(read); }

        return read;
    }

    public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken cancellationToken = default)
    {
        var read = await inner.ReadAsync(buffer, cancellationToken).ConfigureAwait(false);
        if (read > 0) { onBytesRead(read); }

        return read;
    }

    public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);

    public override void SetLength(long value) => throw new NotSupportedException();

    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            inner.Dispose();
        }

        base.Dispose(disposing);
    }

    public override async ValueTask DisposeAsync()
    {
        // The inner stream is disposed asynchronously first, then the base stream.
        await inner.DisposeAsync().ConfigureAwait(false);
        await base.DisposeAsync().ConfigureAwait(false);
    }
}
