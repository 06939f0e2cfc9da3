using System.Text.Json.Nodes;
using Dordera.ProdCom.Proto;
using Google.Protobuf.WellKnownTypes;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The adapter stand-in (its vehicle.json) at a loopback address, and the program started beside it; with a backend
/// address, the backend stand-in there and the program's -apiEndpointUrl pointing at it.
/// </summary>
public sealed class Truck : IDisposable
{
    public Truck(string address, string? backend = null, params string[] adapterArguments)
    {
        Header = new Header { Adapter = new Adapter { Vocom2Adapter = new Vocom2Adapter { IpAddress = address } } };
        Adapter = RunningProcess.StandIn("Vocom2Adapter", "listening", ["--address", address, .. adapterArguments]);
        Backend = backend == null ? null : RunningProcess.StandIn("BackendApi", "Now listening", "--urls", $"http://{backend}:5080");
        Program = backend == null ? ProgramRun.Start() : ProgramRun.Start("-apiEndpointUrl", $"http://{backend}:5080/api");
    }

    public RunningProcess? Backend { get; }

    public Header Header { get; }

    public RunningProcess Adapter { get; }

    public ProgramRun Program { get; }

    /// <summary>A value of the stand-in's vehicle file, by its path of names.</summary>
    public static string Vehicle(params string[] path)
    {
        // The file is read on every call. Each name in the path indexes one level down, so ("uds",
        // "dids", "F190") is node["uds"]["dids"]["F190"].
        JsonNode node = JsonNode.Parse(File.ReadAllText(Path.Combine(RunningProcess.SolutionFolder, "stubs", "Vocom2Adapter", "vehicle.json")))!;
        return (string)path.Aggregate(node, (n, name) => n[name]!)!;
    }

    /// <summary>Connect: Online (the default) where a backend runs, else OFFLINE.</summary>
    public List<ProgressResponse> Connect() =>
        Program.Stream<ProgressResponse>("ProductService", "Connect",
            Backend != null ? new ConnectRequest { Header = Header } : new ConnectRequest { Header = Header, ConnectionType = ConnectionType.Offline }, 120);

    public void Dispose()
    {
        Program.Dispose();
        Adapter.Dispose();
        Backend?.Dispose();
    }
}

/// <summary>Connected once (OFFLINE): the jobs that read the truck.</summary>
public class OfflineTruck() : ConnectedTruck("127.0.19.11", null);

/// <summary>
/// xUnit builds one OfflineTruck for the whole class, so these tests share one program and one
/// connection, in no fixed order. A test here that disconnected would break the others.
/// </summary>
public class VehicleJobTests(OfflineTruck fixture) : IClassFixture<OfflineTruck>
{
    private readonly Truck truck = fixture.Connect().Truck;

    [Fact]
    public void ListNodes_GivesTheUdsAndTheJ1939UnitWithTheFilesValues()
    {
        // ListNodes streams responses that may carry no node, and only those with one are kept.
        var nodes = truck.Program.Stream<ListNodesResponse>("ProductService", "ListNodes", new ListNodesRequest { Header = truck.Header })
            .Where(r => r.Node != null).Select(r => r.Node).ToList();

        var uds = Assert.Single(nodes, n => n.Iso14229 != null).Iso14229;
        Assert.Equal(Truck.Vehicle("uds", "dids", "F190"), uds.ProductIdentifier.Vin);
        // F181: count, module type, then the 8-digit part number.
        Assert.Equal(int.Parse(Truck.Vehicle("uds", "dids", "F181")[2..10]), uds.MainSoftware.PartNumber);
        // F191 holds the 8-digit hardware part number at characters 7 to 14.
        Assert.Equal(int.Parse(Truck.Vehicle("uds", "dids", "F191")[7..15]), uds.MainHardware.PartNumber);
        var j1939 = Assert.Single(nodes, n => n.J1939 != null).J1939;
        // The J1939 part number is the first '*'-separated field of FDC5.
        Assert.Equal(Truck.Vehicle("j1939", "pgns", "FDC5").Split('*')[0], j1939.PartNumber);
    }

    [Fact]
    public void IdentifyProduct_GivesTheVinAndChassisOfTheUnit()
    {
        var readout = truck.Program.Stream<IdentifyProductResponse>("ProductService", "IdentifyProduct", new IdentifyProductRequest { Header = truck.Header })
            .Last(r => r.IdentifyProductReadout != null).IdentifyProductReadout;

        Assert.Equal(Truck.Vehicle("uds", "dids", "F190"), readout.Vin);
        // DID 0100: the 11-character chassis (5 series, 6 number), then the brand.
        var chassis = Truck.Vehicle("uds", "dids", "0100");
        Assert.Equal((chassis[..5], chassis[5..11]), (readout.ChassisIdentifier.Series, readout.ChassisIdentifier.Number));
    }

    [Fact]
    public void ExecuteSessionPump_RunsItsDurationToProgress100()
    {
        var started = DateTime.UtcNow;
        var responses = truck.Program.Stream<ProgressResponse>("ProductService", "ExecuteSessionPump",
            new ExecuteSessionPumpRequest { Header = truck.Header, Duration = Duration.FromTimeSpan(TimeSpan.FromSeconds(2)) });

        Assert.All(responses, r => Assert.Null(r.Error));
        Assert.Equal(100, responses.Last().Progress);
        // An elapsed time of at least the 2 s requested shows the pump waited its whole duration
        // before reporting 100.
        Assert.True(DateTime.UtcNow - started >= TimeSpan.FromSeconds(2));
    }
}

public class ConnectionJobTests
{
    [Fact]
    public void Connect_OnlineWithTheBackend_ReachesProgress100_AndDisconnectCompletes()
    {
        using var truck = new Truck("127.0.19.21", "127.0.19.200");

        var connect = truck.Connect();
        Assert.Null(connect.Last().Error);
        Assert.Equal(100, connect.Last().Progress);
        var disconnect = truck.Program.Stream<ProgressResponse>("ProductService", "Disconnect", new DisconnectRequest { Header = truck.Header });

        Assert.Equal(100, disconnect.Last().Progress);
        // Disconnected: a job on the adapter is refused.
        var refused = truck.Program.Stream<ListNodesResponse>("ProductService", "ListNodes", new ListNodesRequest { Header = truck.Header });
        // After Disconnect, the last response carries error 30002 rather than nodes.
        Assert.Equal(30002, refused.Last().Error.Code);
    }

    [Fact]
    public void MonitorConnection_ReportsConnected_ThenTheLossWhenTheAdapterStops()
    {
        using var truck = new Truck("127.0.19.22");
        Assert.Equal(100, truck.Connect().Last().Progress);

        var stopped = false;
        var readouts = truck.Program.Stream<MonitorConnectionResponse>("ProductService", "MonitorConnection", new MonitorConnectionRequest { Header = truck.Header }, 60,
            r =>
            {
                // The adapter is killed on the first readout only, so that readout must still be
                // Connected.
                if (!stopped) truck.Adapter.Process.Kill();
                stopped = true;
                // Returning true ends the stream, so the readouts stop at the first Disconnected.
                return r.MonitorConnectionReadout?.ConnectionStatus == ConnectionStatus.Disconnected;
            });

        Assert.Equal([ConnectionStatus.Connected, ConnectionStatus.Disconnected], readouts.Select(r => r.MonitorConnectionReadout.ConnectionStatus));
    }

    [Fact]
    public void Connect_WithNoAdapterAtTheAddress_AnswersAnError()
    {
        using var program = ProgramRun.Start();

        var responses = program.Stream<ProgressResponse>("ProductService", "Connect", new ConnectRequest
        {
            Header = new Header { Adapter = new Adapter { Vocom2Adapter = new Vocom2Adapter { IpAddress = "127.0.19.23" } } },
            ConnectionType = ConnectionType.Offline,
        });

        Assert.Contains("Connection refused", responses.Last().Error.Message);
    }
}
