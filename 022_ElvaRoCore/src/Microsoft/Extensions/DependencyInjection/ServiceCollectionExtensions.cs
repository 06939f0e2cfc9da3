/*
 * Registers four core services as singletons, each interface mapped to one implementation, and
 * returns the same collection so calls can chain.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.J1939.Metadata;
using ElvaRo.Core.Services;

namespace Microsoft.Extensions.DependencyInjection;

internal static class ServiceCollectionExtensions
{
    [return: NotNullIfNotNull(nameof(self))]
    internal static IServiceCollection? AddProdComCore(this IServiceCollection? self)
    {
        // A null collection passes through unchanged, which matches the NotNullIfNotNull contract
        // on the return value.
        if (self is null)
            return self;

        return self
            .AddSingleton<ISerializer, Serializer>()
            .AddSingleton<IVinValidator, VinValidator>()
            .AddSingleton<IJ1939MetadataProvider, J1939MetadataProvider>()
            .AddSingleton<IJ1939ParameterConverter, J1939ParameterConverter>();
    }
}
