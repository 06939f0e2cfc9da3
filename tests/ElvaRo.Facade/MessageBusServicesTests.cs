using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Facade;
using ElvaRo.Facade.Services;
using Xunit;
using CoreDevice = ElvaRo.Core.ValueObjects.DeviceAggregate;
using CorePackage = ElvaRo.Core.ValueObjects.PackageAggregate;
using FacadePackage = Dordera.ProdCom.Types.Model.Package;
using Process = Dordera.ProdCom.Types.Model.Device.Process;

namespace Tests.Facade;

/// <summary>
/// The device and package manager jobs that the message bus routes to the facade.
/// </summary>
public class MessageBusServicesTests
{
    private sealed class CoreDeviceManager : ElvaRo.Core.Interfaces.IDeviceManagerService
    {
        public List<string> Calls { get; } = [];

        /// <summary>
        /// Status and start only return defaults; this test checks stop and path alone.
        /// </summary>
        public CoreDevice.ProcessStatus GetProcessStatus(CoreDevice.Process process) => default;

        public int StartProcess(CoreDevice.Process process, params string[] args) => 0;

        public bool StopProcess(CoreDevice.Process process)
        {
            Calls.Add($"stop {process}");
            return true;
        }

        public string GetProcessPath(CoreDevice.Process process)
        {
            Calls.Add($"path {process}");
            return "/opt/ui";
        }
    }

    [Fact]
    public void DeviceManager_StopAndPathReachTheCoreWithTheMappedProcess()
    {
        var core = new CoreDeviceManager();
        var service = new DeviceManagerService(core, new MapperService(), new Log(), new Serializer());

        Assert.True(service.StopProcess(Process.TechToolUi));
        Assert.Equal("/opt/ui", service.GetProcessPath(Process.TechToolUi));
        // The order is part of the check: stop reaches the core first, then path.
        Assert.Equal(["stop TechToolUi", "path TechToolUi"], core.Calls);
    }

    [Fact]
    public void PackageManager_OutputsBecomeResponses()
    {
        var mapper = new MapperService();

        // A false output that carries an exception maps to a failed response with the exception's
        // error code; the test expects 30000 for this ProdComException.
        var failed = mapper.Map<FacadePackage.IPackageManagerResponse>(new CorePackage.PackageManagerOutput(false, new ProdComException("no disk")));
        Assert.False(failed.Success);
        Assert.Equal(30000, failed.Error.Code);

        var progress = mapper.Map<FacadePackage.IPrepareOfflineProgress>(new CorePackage.PrepareOfflineOutput
        {
            Id = "P1",
            OverallProgress = 40,
            State = CorePackage.PackageState.Downloading
        });
        // Comparing as one tuple reports all three mapped fields in a single failure.
        Assert.Equal(("P1", 40, FacadePackage.PackageState.Downloading), (progress.Id, progress.OverallProgress, progress.State));
    }
}
