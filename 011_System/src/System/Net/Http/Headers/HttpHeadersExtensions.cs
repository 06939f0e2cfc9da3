/*
 * Adds a header only when the collection is present and both name and value are non-blank;
 * otherwise the collection is returned untouched.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Net.Http.Headers;

public static class HttpHeadersExtensions
{
   [return: NotNullIfNotNull(nameof(self))]
   public static HttpHeaders AddIfNotNull(this HttpHeaders self, String name, String value)
   {
      if (self is null
         || String.IsNullOrWhiteSpace(name)
         || String.IsNullOrWhiteSpace(value))
      {
         return self;
      }

      self.Add(name, value);

      return self;
   }
}
