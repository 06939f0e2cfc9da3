/*
 * Response helpers that read the body as text, decoding gzip by hand when the content-encoding
 * header lists it, and that classify status codes.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

namespace System.Net.Http;

public static class HttpResponseMessageExtensions
{
   [return: NotNullIfNotNull(nameof(self))]
   public static async Task<String> ReadAsGzipStringAsync(this HttpResponseMessage self)
   {
      if (self is null)
      {
         return default;
      }

      // The header lookup ignores case, and any listed value equal to gzip in any case triggers
      // manual decompression. Other encodings are read as plain text.
      if (self.Content.Headers.TryGetValues("content-encoding", out IEnumerable<String> contentEncoding)
         && contentEncoding is not null
         && contentEncoding.Any()
         && contentEncoding.Any(ce => ce.Equals("gzip", StringComparison.InvariantCultureIgnoreCase)))
      {
         return await DecompressGzip(self.Content);
      }

      return await self.Content.ReadAsStringAsync();
   }

   public static Boolean IsServerSideError(this HttpResponseMessage self)
   {
      if (self is null)
      {
         return false;
      }

      Int32 statusCode = (Int32)self.StatusCode;

      // Only 500 through 599 count, so 503 gives true and 404 gives false.
      return statusCode is >= 500 and < 600;
   }

   private static async Task<String> DecompressGzip(HttpContent content)
   {
      using Stream stream = await content.ReadAsStreamAsync();
      using GZipStream decompressed = new(stream, CompressionMode.Decompress);
      using StreamReader reader = new(decompressed);

      // StreamReader decodes UTF-8 unless a byte order mark says otherwise.
      return await reader.ReadToEndAsync();
   }
}
