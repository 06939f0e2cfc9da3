using Torronix.ApciPlus.DependencyInjection;

namespace System;

/// <summary>
///     Provides extension methods for <see cref="IServiceProvider" />.
/// </summary>
internal static class ServiceProviderExtensions
{
    /// <summary>
    /// Initializes the required dependencies for the ApciPlus wrapper on Windows.
    /// </summary>
    /// <param name="self">IServiceProvider</param>
    internal static void InitializeApciPlusWrapperWindows(this IServiceProvider self)
    {
        // A null provider is ignored rather than throwing, so callers may pass one
        // unconditionally.
        if (self == null)
        {
            return;
        }
        self.InitializeApciPlusDependencies();
    }
}
