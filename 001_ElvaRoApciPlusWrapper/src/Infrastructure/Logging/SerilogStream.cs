using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Text.RegularExpressions;
using Serilog;

namespace ElvaRo.ApciPlusWrapper.Infrastructure.Logging;

/// <summary>
/// A logger that will be used by APCI+ for logging
/// </summary>
public class SerilogStream : Stream
{
    /// <summary>
    /// When APCI+ dll are writing its logs it start every log entry with a start/continue/end line and then the user log lines. Example of entries "=== PRIVATE LOGGING START APCI+ 4.36.0.0 (Samples\d ) ==="
    /// This regex will disregard this line will not be logged to the log file
    /// </summary>
    private static readonly Regex Regex = new("=====\\sPRIVATE\\sLOGGING\\s.*?APCI\\+\\s\\d+\\.\\d+\\.\\d+\\.\\d+\\s.*?\\)\\s=====", RegexOptions.Compiled);

    /// <summary>
    /// An encoding describes a code page.
    /// </summary>
    private readonly Encoding encoding = Encoding.UTF8;

    /// <summary>
    /// The component that will actually fulfill the generation of
    /// log events based on configuration.
    /// </summary>
    private readonly ILogger logger;

    /// <summary>
    /// Guards currentLine, so concurrent writes cannot interleave partial lines or lose text.
    /// </summary>
    private readonly object lockThis = new();

    /// <summary>
    /// The bytes received will be concatenated into lines and then be written one by one to the log.
    /// We only want to log when we have a full line
    /// </summary>
    private string currentLine = "";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="logger"></param>
    public SerilogStream([DisallowNull] ILogger logger)
    {
        // Rejects null here, because every completed line dereferences logger.
        ArgumentNullException.ThrowIfNull(logger);
        this.logger = logger;
    }

    /// <summary>
    /// Can read
    /// </summary>
    public override bool CanRead => false;

    /// <summary>
    /// Can seek
    /// </summary>
    public override bool CanSeek => false;

    /// <summary>
    /// Can write
    /// </summary>
    public override bool CanWrite => true;

    /// <summary>
    /// Always flushed
    /// </summary>
    public override void Flush()
    {
    }

    /// <summary>
    /// Length
    /// </summary>
    public override long Length => 0;

    /// <summary>
    /// Position
    /// </summary>
    public override long Position { get; set; }

    /// <summary>
    /// Seek always returns 0
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="origin"></param>
    /// <returns></returns>
    public override long Seek(long offset, SeekOrigin origin)
    {
        // Nothing is seekable. Seek and the Position setter never move anything.
        return 0;
    }

    /// <summary>
    /// Not supported
    /// </summary>
    /// <param name="value"></param>
    public override void SetLength(long value)
    {
    }

    /// <summary>
    /// Not supported
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
        // Reads always report end of stream, with zero bytes returned.
        return 0;
    }

    /// <summary>
    /// Write and log to apci log
    /// The bytes will be concatenated to lines and they will only be logged when we get a full line
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset"></param>
    /// <param name="count"></param>
    public override void Write(byte[] buffer, int offset, int count)
    {
        lock (lockThis)
        {
            // Each call's bytes are decoded and appended, so one line may span several writes.
            currentLine += encoding.GetString(buffer, offset, count);

            // Only CRLF ends a line. A bare LF stays inside the buffered text.
            var indexCrlf = currentLine.IndexOf("\r\n", StringComparison.InvariantCulture);

            while (indexCrlf >= 0)
            {
                var writeLine = currentLine.Substring(0, indexCrlf);
                // Banner lines that match the regex are dropped. All other lines, including empty
                // ones, are logged.
                if (!Regex.IsMatch(writeLine))
                {
                    // Each line is logged at Debug with apciDebug=true, so sinks can tell library
                    // output apart.
                    logger
                        .ForContext("apciDebug", true)
                        .Debug(writeLine);
                }

                // Skips the two CRLF characters. Example: "ab\r\ncd" logs "ab" and leaves "cd"
                // waiting. Flush never emits it.
                currentLine = currentLine.Substring(indexCrlf + 2);

                indexCrlf = currentLine.IndexOf("\r\n", StringComparison.InvariantCulture);
            }
        }
    }
}
