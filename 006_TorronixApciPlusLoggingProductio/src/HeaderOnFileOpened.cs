/*
 * Writes a fixed header line into each file the Serilog file sink opens, before any log event
 * reaches it.
 */
using System.Text;
using Serilog.Sinks.File;

namespace Torronix.ApciPlus.Logging.Production;
#pragma warning disable CS9113, CA1063
public class HeaderOnFileOpened(string header) : FileLifecycleHooks
{
    public override Stream OnFileOpened(string path, Stream underlyingStream, Encoding encoding)
    {
        // leaveOpen keeps the stream usable by Serilog after this writer is disposed.
        using (var writer = new StreamWriter(underlyingStream, encoding, bufferSize: 1024, leaveOpen: true))
        {
            writer.WriteLine(header);
            writer.Flush();
            underlyingStream.Flush(); // If not flushed Serilog may write before header
        }

        return base.OnFileOpened(path, underlyingStream, encoding);
    }
}
