/*
 * Holds the SSE disconnection timeout and polling interval for vehicle updates, in seconds.
 */
namespace ElvaRo.ApciPlus.Domain.Models.VehicleUpdate;
public class VehicleUpdateExecutionSettings : IVehicleUpdateExecutionSettings
{
    public uint SseDisconnectionTimeoutSeconds { get; set; }
    public uint SsePollingIntervalSeconds { get; set; }
}
