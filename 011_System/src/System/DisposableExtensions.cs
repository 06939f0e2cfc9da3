/*
 * Disposes an object, ignoring null and swallowing any exception that Dispose throws.
 */
namespace System;

public static class DisposableExtensions
{
   public static void SafeDispose(this IDisposable self)
   {
      try
      {
         self?.Dispose();
      }
      catch
      {
      }
   }
}
