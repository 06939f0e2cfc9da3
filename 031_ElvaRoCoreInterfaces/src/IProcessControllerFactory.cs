using ElvaRo.Core.ValueObjects.DeviceAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>Represents a factory for producing process controllers.</summary>
public interface IProcessControllerFactory
{
    /// <summary>
    /// Process here is the configured device-aggregate value, not System.Diagnostics.Process.
    /// </summary>
    IDeviceControllerBase GetProcessController(Process process);
}
