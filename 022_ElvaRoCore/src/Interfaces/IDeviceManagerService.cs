using ElvaRo.Core.ValueObjects.DeviceAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Starts, stops and watches the companion processes of the device.
/// </summary>
public interface IDeviceManagerService
{
    ProcessStatus GetProcessStatus(Process process);

    int StartProcess(Process process, params string[] args);

    bool StopProcess(Process process);

    string GetProcessPath(Process process);
}
