using System.Security.Cryptography;
using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The SOVD vehicle job through the program, with the SOVD vehicle stand-in (its CA written into the program's
/// Tspki folder before the program starts) and the backend stand-in (SOVD token, time, certificates).
/// </summary>
public sealed class SovdJobTests : IDisposable
{
    private const string Address = "127.0.23.4";
    /// <summary>
    /// The Guid keeps the CA files of separate runs apart in the shared Tspki folder. Dispose
    /// deletes the file.
    /// </summary>
    private readonly string caFile = Path.Combine(AppContext.BaseDirectory, "Tspki", $"sovd-stand-in-{Guid.NewGuid():N}.pem");
    private readonly string backendUrl = $"http://127.0.23.1:{RunningProcess.FreePort()}";
    private readonly RunningProcess vehicle;
    private readonly RunningProcess backend;
    private readonly Adapter adapter;

    public SovdJobTests()
    {
        var port = RunningProcess.FreePort();
        vehicle = RunningProcess.StandIn("SovdServer", "listening", "--address", Address, "--port", port.ToString(), "--ca-out", caFile);
        backend = RunningProcess.StandIn("BackendApi", "Now listening", "--urls", backendUrl);
        adapter = new Adapter { SovdAdapter = new SovdAdapter { IpAddress = Address, AccessUrl = $"https://{Address}:{port}/" } };
    }

    public void Dispose()
    {
        vehicle.Dispose();
        backend.Dispose();
        File.Delete(caFile);
    }

    [Fact]
    public void SovdVehicle_Connects_ListsNodes_AndAnswersTheEightSovdCalls()
    {
        using var program = ProgramRun.Start("-apiEndpointUrl", backendUrl + "/api");
        var header = new Header { Token = "user", Adapter = adapter };

        var connect = program.Stream<ProgressResponse>("ProductService", "Connect",
            new ConnectRequest { Header = header, ChassisIdentifier = new ChassisIdentifier { Series = "FH", Number = "123456" } });
        Assert.Equal(100, connect[^1].Progress);
        // Nodes are sorted by type because the test does not rely on the stream's order.
        var nodes = program.Stream<ListNodesResponse>("ProductService", "ListNodes", new ListNodesRequest { Header = header })
            .Where(r => r.Node != null).Select(r => r.Node.Iso14229).OrderBy(node => node.NodeIdentifier.NodeName.Type).ToList();
        Assert.Equal([12, 38], nodes.Select(node => node.NodeIdentifier.NodeName.Type));
        // A SOVD connection has no ISO 15765 bus to program a node on.
        var written = program.Stream<WriteNodeResponse>("ProductService", "WriteNode", new WriteNodeRequest
        {
            Header = header,
            WriteNodeInput = new WriteNodeInput { Iso14229NodeProgrammingPackage = new Iso14229NodeProgrammingPackage { ContentReferenceList = { "package" }, Node = nodes[0] } },
        });
        Assert.Equal(30010, written[^1].Error.Code);

        var packages = program.Stream<SovdListAvailableUpdatePackagesResponse>("ProductService", "SovdVehicleUpdateListAvailableUpdatePackages",
            new SovdListAvailableUpdatePackagesRequest { Header = header }).Select(r => r.UpdatePackageInfo).ToList();
        Assert.Equal(["ccm-msw-2", "tgw-data-7"], packages.Select(p => p.UpdatePackageId));
        // The second package's notes come back as an empty string, not null.
        Assert.Equal(string.Empty, packages[1].Notes);

        var content = RandomNumberGenerator.GetBytes(4096);
        // The file is placed straight in FidoStorage, and its SHA-256 is computed from the same
        // bytes, as uppercase hex.
        File.WriteAllBytes(Path.Combine(program.WorkFolder.FullName, "FidoStorage", "ccm-msw-3.zip"), content);
        var pushed = program.Stream<SovdPushFilesResponse>("ProductService", "SovdVehicleUpdatePushFiles", new SovdPushFilesRequest
        {
            Header = header,
            Files = { new FilePushInfo { Name = "ccm-msw-3.zip", Type = FilePushFileType.VehiclePackage, Sha256 = Convert.ToHexString(SHA256.HashData(content)) } },
        });
        // The package id is the file name without ".zip".
        Assert.Equal("ccm-msw-3", pushed[^1].FilePushStatus.UpdatePackageId);

        var executed = program.Stream<SovdExecuteVehiclePackageResponse>("ProductService", "SovdVehicleUpdateExecuteVehiclePackage",
            new SovdExecuteVehiclePackageRequest { Header = header, UpdatePackageId = "ccm-msw-3" });
        Assert.Equal((ExecuteStatusType.StatusCompleted, 100u), (executed[^1].ExecuteStatus.Status, executed[^1].ExecuteStatus.Progress));

        var report = program.Stream<SovdGenerateVehicleReportResponse>("ProductService", "SovdVehicleUpdateGenerateVehicleReport",
            new SovdGenerateVehicleReportRequest { Header = header });
        Assert.Equal("sovd-vehicle-report-1.json", report[^1].VehicleReport.ResourceName);

        Assert.Null(program.Call<SovdSetTimeResponse>("ProductService", "SovdVehicleUpdateSetTime", new SovdSetTimeRequest { Header = header }).Error);
        Assert.Null(program.Call<SovdSetWellKnownFactoryResponse>("ProductService", "SovdVehicleUpdateSetWellKnownFactory",
            new SovdSetWellKnownFactoryRequest { Header = header, WellKnownConfigUrl = "https://factory.test/config" }).Error);
        // The stand-in's output reaches the test a moment after its answer.
        Assert.True(SpinWait.SpinUntil(() => vehicle.Output.Contains("well-known factory set to https://factory.test/config"), 5000), vehicle.Output);
        // Only the date part of the time set on the vehicle is checked.
        Assert.Matches(@"time set to \d{4}-\d\d-\d\dT", vehicle.Output);

        SovdGetCertificateStatusResponse CertificateStatus() =>
            program.Call<SovdGetCertificateStatusResponse>("ProductService", "SovdCertificateHandlerGetCertificateStatus", new SovdGetCertificateStatusRequest());
        // The certificate is CertNok until the forced CSR; afterwards it is CertOk.
        Assert.Equal(CertificateStatusEnum.CertNok, CertificateStatus().CertificateStatus.Data.Single().Status);
        var csr = program.Stream<ProgressResponse>("ProductService", "SovdCertificateHandlerForceGenerationCsr", new SovdForceGenerationCsrRequest());
        Assert.Equal(100, csr[^1].Progress);
        var installed = CertificateStatus().CertificateStatus.Data.Single();
        Assert.Equal(CertificateStatusEnum.CertOk, installed.Status);
        Assert.StartsWith("installed, renewal check in", installed.AdditionalStatusInfo.StatusMessage);
        // The vehicle's log, streamed from the connect to the disconnect.
        var disconnect = program.Stream<ProgressResponse>("ProductService", "Disconnect", new DisconnectRequest { Header = header });
        // On failure, the message shows the disconnect's responses and the program's output.
        Assert.True(100 == disconnect[^1].Progress, string.Join("\n", disconnect) + program.Output);
        // The execute call must appear in a Dlt log, which is written within 5000 ms of the
        // disconnect.
        Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(Path.Combine(program.WorkFolder.FullName, "Logs"), "Dlt_*.log")
            .Any(log => File.ReadAllText(log).Contains("POST /updates/ccm-msw-3/execute")), 5000));
    }

    [Fact]
    public void SovdConnect_WithoutSignIn_GetsNoTokenFromTheBackend_AndFails()
    {
        // The header carries no token, so the backend is never asked to issue one.
        using var program = ProgramRun.Start("-apiEndpointUrl", backendUrl + "/api");

        var connect = program.Stream<ProgressResponse>("ProductService", "Connect", new ConnectRequest { Header = new Header { Adapter = adapter } });

        Assert.Contains("sovd-operations/v1/api/token", connect[^1].Error.Message);
        Assert.DoesNotContain("SOVD token issued", backend.Output);
        // After the failed connect there is no vehicle, and certificate status answers 30002.
        Assert.Equal(30002, program.Call<SovdGetCertificateStatusResponse>("ProductService", "SovdCertificateHandlerGetCertificateStatus",
            new SovdGetCertificateStatusRequest()).Error.Code);
    }
}
