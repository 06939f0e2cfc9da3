/*
 * Registers the HTTP proxy, the SLP parser and the JSON serializer as singletons and returns the
 * same collection for chaining; a null collection gives back null and registers nothing.
 */
using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Commons.Services;

namespace Microsoft.Extensions.DependencyInjection;

internal static class ServiceCollectionExtensions
{
    internal static IServiceCollection? AddAdapterLocateCommnons(this IServiceCollection? self)
    {
        if (self is null)
        {
            return null;
        }

        self.AddSingleton<IHttpClientProxy, HttpClientProxy>()
            .AddSingleton<ISlpParser, SlpParser>()
            .AddSingleton<IJsonSerializer, JsonSerializer>();

        return self;
    }
}
