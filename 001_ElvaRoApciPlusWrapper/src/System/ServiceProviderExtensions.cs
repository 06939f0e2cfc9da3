/*
 * Runs APCI plus dependency setup on a non-null service provider and returns that same provider;
 * null passes straight through.
 */
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.DependencyInjection;

namespace System;

internal static class ServiceProviderExtensions
{
    [return: NotNullIfNotNull(nameof(self))]
    internal static IServiceProvider? InitializeApciPlusWrapper(this IServiceProvider? self)
    {
        self?.InitializeApciPlusDependencies();

        return self;
    }
}
