/*
 * Queries, starts and stops a process named by a Process value; StartProcess passes extra
 * arguments and returns an int.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace Dordera.ProdCom.Types.Services.DeviceManager;

public interface IDeviceManagerService
{
    public ProcessStatus GetProcessStatus(Process process);

    public bool StopProcess(Process process);

    public int StartProcess(Process process, params string[] args);

    public string GetProcessPath(Process process);
}
