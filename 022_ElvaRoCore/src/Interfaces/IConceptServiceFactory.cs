using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Gives the concept service registered for a connectivity, or null when there is none.
/// </summary>
public interface IConceptServiceFactory
{
    IConceptService? CreateConceptService(InternetConnectivityType internetConnectivityType);
}
