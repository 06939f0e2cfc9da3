/*
 * Returns one prebuilt concept service for each connectivity type, read once from the service
 * provider at construction. An unregistered type gives null rather than an exception, so callers
 * must check the result.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Services.Concept;

internal class ConceptServiceFactory : IConceptServiceFactory
{
    private readonly IReadOnlyDictionary<InternetConnectivityType, IConceptService> cache;

    public ConceptServiceFactory(IServiceProvider serviceProvider)
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);
        cache = serviceProvider.GetServicesByInternetConnectivity<IConceptService>();
    }

    public IConceptService? CreateConceptService(InternetConnectivityType internetConnectivityType)
    {
        if (!cache.ContainsKey(internetConnectivityType))
        { return null; }

        return cache[internetConnectivityType];
    }
}
