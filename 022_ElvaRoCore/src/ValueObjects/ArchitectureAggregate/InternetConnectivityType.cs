/*
 * Two values that tell online connectivity apart from offline connectivity.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public enum InternetConnectivityType
{
    Online,
    Offline
}
