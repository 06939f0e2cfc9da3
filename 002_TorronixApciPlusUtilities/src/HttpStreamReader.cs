/*
 * Reads one HTTP response straight from a raw stream and returns only its status code. The status
 * line is read first, then header lines up to the blank line, keeping only Content-Length, and
 * then that many body bytes are read and discarded so the stream ends up past the response. Lines
 * are read one byte at a time, each byte mapped directly to a char.
 */
using System.Net;
using System.Text;

namespace Torronix.ApciPlus.Utilities
{
    internal static class HttpStreamReader
    {
        internal static async Task<HttpStatusCode> ReadHttpResponseAsync(Stream stream, CancellationToken cancellationToken)
        {
            int statusCode = await GetStatusCode(stream, cancellationToken);
            await ConsumeBodyAsync(stream, cancellationToken);
            return (HttpStatusCode)statusCode;
        }

        private static async Task<int> GetStatusCode(Stream stream, CancellationToken cancellationToken)
        {
            string statusLine = await ReadHttpLineAsync(stream, cancellationToken);

            // For "HTTP/1.1 200 OK", splitting on spaces gives three parts and parts[1] is "200";
            // fewer than two parts or a non-numeric second part falls through to the throw.
            if (TryGetLineParts(statusLine, " ", 1, out string[] parts, StringSplitOptions.RemoveEmptyEntries) && int.TryParse(parts[1], out int statusCode))
            {
                // Numeric values that the HttpStatusCode enum does not name are rejected even if
                // well formed.
                if (!Enum.IsDefined((HttpStatusCode)statusCode))
                {
                    throw new InvalidDataException($"Received invalid HTTP status code: {statusCode}");
                }

                return statusCode;
            }

            throw new InvalidDataException("Failed to parse HTTP status code from status line: " + statusLine);
        }

        internal static async Task<string> ReadHttpLineAsync(Stream stream, CancellationToken cancellationToken)
        {
            StringBuilder sb = new StringBuilder();
            byte[] buffer = new byte[1];

            // A zero-byte read means end of stream, so the line collected so far is returned,
            // possibly empty.
            while (await stream.ReadAsync(buffer.AsMemory(0, buffer.Length), cancellationToken) > 0)
            {
                char currentChar = (char)buffer[0];
                if (currentChar == '\n')
                {
                    break;
                }

                // Carriage returns are dropped so CRLF and bare LF endings yield the same text.
                if (currentChar != '\r')
                {
                    sb.Append(currentChar);
                }
            }

            return sb.ToString();
        }

        private static async Task ConsumeBodyAsync(Stream stream, CancellationToken cancellationToken)
        {
            int contentLength = await GetContentLength(stream, cancellationToken);

            // Without a Content-Length header the count stays zero and nothing after the headers
            // is read.
            if (contentLength <= 0)
            {
                return;
            }

            byte[] buffer = new byte[Math.Min(contentLength, 4096)];
            int remaining = contentLength;

            while (remaining > 0)
            {
                // For a Content-Length of 10000 the reads request at most 4096, 4096 and 1808
                // bytes; an early end of stream stops the loop without error.
                int bytesRead = await stream.ReadAsync(buffer.AsMemory(0, Math.Min(remaining, buffer.Length)), cancellationToken);
                if (bytesRead == 0)
                {
                    break;
                }
                remaining -= bytesRead;
            }
        }

        private static async Task<int> GetContentLength(Stream stream, CancellationToken cancellationToken)
        {
            int contentLength = 0;

            while (true)
            {
                string line = await ReadHttpLineAsync(stream, cancellationToken);
                // A blank line ends the headers; end of stream also returns an empty string, which
                // keeps this loop from spinning.
                if (string.IsNullOrEmpty(line))
                {
                    break;
                }

                // If the header repeats, the last convertible value wins.
                if (TryGetLineValue<int>(line, "Content-Length", out int length))
                {
                    contentLength = length;
                }
            }

            return contentLength;
        }

        private static bool TryGetLineValue<T>(string line, string name, out T value)
        {
            value = default(T)!;

            if (string.IsNullOrWhiteSpace(line) || string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // "Content-Length: 42" splits into "Content-Length" and " 42"; the name must match
            // exactly apart from case, while the leading space is accepted by the integer
            // conversion.
            if (!TryGetLineParts(line, ":", 1, out string[] headerParts))
            {
                return false;
            }

            if (!headerParts[0].Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            try
            {
                value = (T)Convert.ChangeType(headerParts[1], typeof(T));
            }
            catch (Exception)
            {
                // A value that does not convert is ignored rather than failing the response.
                return false;
            }

            return true;
        }

        private static bool TryGetLineParts(string line, string delimiter, int minLength, out string[] parts, StringSplitOptions options = StringSplitOptions.None)
        {
            try
            {
                parts = line.Split([delimiter], options);
                // Success needs more than minLength parts, so minLength 1 requires at least two.
                return parts.Length > minLength;
            }
            catch
            {
                parts = [];
            }
            return false;
        }
    }
}
