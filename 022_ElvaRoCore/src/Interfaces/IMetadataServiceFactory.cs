using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Gives the metadata service registered for a connectivity, or null when there is none.
/// </summary>
public interface IMetadataServiceFactory
{
    IMetadataService? CreateMetadataService(InternetConnectivityType internetConnectivity);
}
