using ElvaRo.Core.ValueObjects.DeviceAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Define functions for device controllers.
/// </summary>
public interface IDeviceControllerBase
{
    /// <summary> Stop the device. </summary>
    /// <returns>True if successfully stopped, otherwise   returns false.</returns>
    bool Stop();

    /// <summary> Gets the process status. </summary>
    /// <returns> Returns a <see cref="ProcessStatus"/>. </returns>
    ProcessStatus GetProcessStatus();

    /// <summary> Starts a process. </summary>
    /// <param name="args"> A string array of arguments to start the process with.</param>
    /// <returns> Returns 0 on success, otherwise returns a       negative error code.</returns>
    int StartProcess(params string[] args);

    /// <summary> Gets the path to the device process file. </summary>
    /// <returns> Returns the path to the device process file.       Returns a null string when no process file is known.</returns>
    string GetProcessPath();
}
