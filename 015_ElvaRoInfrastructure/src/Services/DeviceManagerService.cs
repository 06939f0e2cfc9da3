/*
 * Gives IDeviceManagerService an implementation in which each of the four members ignores its
 * arguments and throws OSNotSupportedException, so callers get that exception instead of a status,
 * number, result or path.
 */
using System.Diagnostics;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.DeviceAggregate;
using Process = ElvaRo.Core.ValueObjects.DeviceAggregate.Process;

namespace ElvaRo.Infrastructure.Services
{
    class DeviceManagerService : IDeviceManagerService
    {
        public ProcessStatus GetProcessStatus(Process process) => throw new OSNotSupportedException();

        public int StartProcess(Process process, params string[] args) => throw new OSNotSupportedException();

        public bool StopProcess(Process process) => throw new OSNotSupportedException();

        public string GetProcessPath(Process process) => throw new OSNotSupportedException();
    }
}
