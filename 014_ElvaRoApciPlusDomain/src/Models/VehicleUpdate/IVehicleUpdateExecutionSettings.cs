/*
 * Holds two Sse timing settings, both given in seconds.
 */
namespace ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;

public interface IVehicleUpdateExecutionSettings
{
    uint SseDisconnectionTimeoutSeconds { get; }

    uint SsePollingIntervalSeconds { get; }
}
